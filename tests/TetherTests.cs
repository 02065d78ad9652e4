using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TetherTests : SceneTest
{
    [Fact]
    public void AimHighlightsTheNearestSphereAClickTethersAndDrawsItAndASecondClickReleasesIt()
    {
        Playground p = Playground.Build();
        TetherManager tether = TetherManager.Instance;
        p.SphereBounce.transform.position = new Vector3(0, 0.5f, 4);
        Engine.Frame();
        Assert.Equal(2, p.SphereBounce.GetComponent<MeshRenderer>().materials.Length);
        Assert.Equal("Highlight", p.SphereBounce.GetComponent<MeshRenderer>().materials[1].name);
        Assert.Single(p.SphereStatic.GetComponent<MeshRenderer>().materials);

        Click(0);
        Assert.Same(p.SphereBounce, tether.AttachedObject);
        Assert.True(tether.IsAttached);
        Assert.Single(p.SphereBounce.GetComponent<MeshRenderer>().materials);
        Assert.Equal(4, tether.Sections.Length);
        Assert.Same(tether.Sections[0].GetComponent<Rigidbody>(), p.Player.GetComponent<HingeJoint>().connectedBody);
        Assert.Same(tether.Sections[1].GetComponent<Rigidbody>(), tether.Sections[0].GetComponent<SpringJoint>().connectedBody);
        Assert.Same(p.SphereBounce.GetComponent<Rigidbody>(), tether.Sections[3].GetComponent<FixedJoint>().connectedBody);
        LineRenderer line = p.Tether.GetComponent<LineRenderer>();
        Assert.True(line.enabled);
        Assert.Equal(40, line.positionCount);
        Assert.True(p.SphereBounce.GetComponent<SphereSFXManager>().tethered);

        GameObject section = tether.Sections[0];
        Click(0);
        Assert.False(tether.IsAttached);
        Assert.Null(tether.AttachedObject);
        Assert.True(section == null);
        Assert.Null(p.Player.GetComponent<Joint>());
        Assert.False(line.enabled);
        Assert.False(p.SphereBounce.GetComponent<SphereSFXManager>().tethered);
    }

    [Fact]
    public void FixedTetherJoinsTheConfiguredPlayerAndSphereWithASpringChainAtStart()
    {
        Playground p = new Playground();
        GameObject player = p.Make("P", Vector3.zero);
        player.AddComponent<Rigidbody>();
        GameObject sphere = p.Make("S", new Vector3(0, 0, 10));
        sphere.AddComponent<Rigidbody>();
        GameObject section = Engine.Prefab("Section");
        section.AddComponent<Rigidbody>();
        section.AddComponent<SpringJoint>();
        GameObject chain = p.Make("Chain", Vector3.zero);
        TetherInstantiator instantiator = chain.AddComponent<TetherInstantiator>();
        Playground.Set(instantiator, "Player", player);
        Playground.Set(instantiator, "Sphere", sphere);
        Playground.Set(instantiator, "IntersectionCount", 3);
        Playground.Set(instantiator, "SectionPrefab", section);
        Playground.Set(instantiator, "RestLength", 6f);
        p.ActivateAll();
        Engine.Frame();

        Assert.Equal(3, chain.transform.childCount);
        SpringJoint first = player.GetComponent<SpringJoint>();
        Assert.Equal(120f, first.spring);
        Assert.Same(chain.transform.GetChild(0).GetComponent<Rigidbody>(), first.connectedBody);
        Assert.Same(chain.transform.GetChild(1).GetComponent<Rigidbody>(), chain.transform.GetChild(0).GetComponent<SpringJoint>().connectedBody);
        Assert.Same(sphere.GetComponent<Rigidbody>(), chain.transform.GetChild(2).GetComponent<SpringJoint>().connectedBody);
        Assert.Equal(new Vector3(0, 0, 2.5f), chain.transform.GetChild(0).position);
        Assert.Equal(new Vector3(0, 0, 10), sphere.transform.position);
    }

    [Fact]
    public void IdleWhileTetheredRaisesTheStrengthAndBouncesTheSphereWhichDrawsThePlayerOnceATetherManagerIsFound()
    {
        Playground p = Playground.Build();
        BounceBehaviour bounce = p.SphereBounce.GetComponent<BounceBehaviour>();
        Assert.NotNull(p.SphereBounce.GetComponent<ExecuteBehaviour>());
        Object.Destroy(p.Tether.GetComponent<TetherManager>());
        Engine.Run(0.6f);
        p.Tether.AddComponent<TetherManager>();
        Engine.Frame();
        Assert.Same(TetherManager.Instance, p.SphereBounce.GetComponent<IdleCondition>().TetherManager);
        Assert.Same(TetherManager.Instance, p.SpherePull.GetComponent<PullBehaviour>().TetherManager);
        TetherTo(p.SphereBounce);

        Engine.Run(1.1f);
        Assert.Equal(2f, bounce.currentBehaviourStrength);
        Assert.True(p.SphereBounce.GetComponent<Rigidbody>().velocity.y > 0f);
        Assert.True(p.Player.GetComponent<Rigidbody>().velocity.z > 0f);
        Assert.Equal(4f, p.SphereStatic.GetComponent<StaticBehaviour>().currentBehaviourStrength);

        Input.SetAxis("Vertical", 1f);
        Engine.Run(0.9f);
        Assert.Equal(2f, bounce.currentBehaviourStrength);
    }

    [Fact]
    public void OutOfGeysersTheTetheredSphereIsPulledToItsTargetAndAGeyserClearsTheStrength()
    {
        Playground p = Playground.Build();
        GameObject inspector = p.Make("Inspector", Vector3.zero);
        inspector.AddComponent<InspectorManager>();
        p.ActivateAll();
        PullBehaviour pull = p.SpherePull.GetComponent<PullBehaviour>();
        Assert.Equal("PullTarget", pull.currentTarget.name);
        TetherTo(p.SpherePull);
        p.SpherePull.GetComponent<Rigidbody>().velocity = Vector3.zero;

        Engine.Run(1.02f);
        Assert.Equal(1f, pull.currentBehaviourStrength);
        Assert.True(p.SpherePull.GetComponent<Rigidbody>().velocity.z > 10f);

        GameObject geyser = p.Make("Geyser", Vector3.zero);
        geyser.tag = "Geysir";
        p.ActivateAll();
        Playground.Collide(p.SpherePull, geyser, Vector3.zero);
        Assert.Equal(0f, pull.currentBehaviourStrength);
        Engine.Run(1.5f);
        Assert.Equal(0f, pull.currentBehaviourStrength);

        Playground.Collide(p.SpherePull, geyser, Vector3.zero, "Exit");
        Engine.Run(1.02f);
        Assert.Equal(1f, pull.currentBehaviourStrength);
    }

    [Fact]
    public void StaticRaisesDragWhileCalledAndAResetPoolDrainsTheStrengthAndStopsTheCalls()
    {
        Playground p = Playground.Build();
        StaticBehaviour drag = p.SphereStatic.GetComponent<StaticBehaviour>();
        Rigidbody rb = p.SphereStatic.GetComponent<Rigidbody>();
        Engine.Run(0.2f);
        Assert.Equal(4f, rb.drag);

        GameObject pool = p.Make("ResetPool", p.SphereStatic.transform.position);
        ResetSphereBehaviour reset = pool.AddComponent<ResetSphereBehaviour>();
        reset.cooldownInterval = 0.1f;
        reset.decreaseStrengthAmount = 0f;
        p.ActivateAll();
        Playground.Trigger(pool, p.SphereStatic);
        Assert.True(drag.inResetPool);
        for (int i = 0; i < 7; i++)
        {
            Playground.Trigger(pool, p.SphereStatic, "Stay");
            Engine.Frame();
        }
        Assert.Equal(2f, drag.currentBehaviourStrength);
        Assert.Same(pool, drag.lastCheckpoint);

        Engine.Run(2.1f);
        Assert.Equal(0f, rb.drag);

        Playground.Trigger(pool, p.SphereStatic, "Exit");
        Assert.False(drag.inResetPool);
        Engine.Run(0.2f);
        Assert.Equal(2f, rb.drag);

        Playground.Trigger(pool, p.SphereStatic);
        BounceBehaviour bounce = p.SphereBounce.GetComponent<BounceBehaviour>();
        Playground.Trigger(pool, p.SphereBounce);
        Playground.Trigger(pool, p.SphereBounce, "Exit");
        Playground.Trigger(pool, p.Player);
        Assert.True(drag.inResetPool);
        for (int i = 0; i < 7; i++)
        {
            Playground.Trigger(pool, p.SphereStatic, "Stay");
            Playground.Trigger(pool, p.Player, "Stay");
            Engine.Frame();
        }
        Assert.False(bounce.inResetPool);
    }
}
