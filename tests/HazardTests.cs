/*
 * Scene tests for the hazards: lava, hard landings, the flattening press, knockback and the
 * tornado. Each test builds a fresh Playground and configures a hazard component, then activates
 * the scene. It drives contacts by hand with Playground.Collide and Playground.Trigger and steps
 * time with Engine.Frame and Engine.Run. It then asserts on positions, velocities, tether state,
 * sound and particles. MakeLava and StayIn are shared by the two lava tests.
 */
using UnityEngine;
using Xunit;

public class HazardTests : SceneTest
{
    /// <summary>
    /// Builds a lava block at (0,0,8) with a one-second burn interval and a burn mask covering only
    /// the player and sphere layers. It then runs one frame, so the block is active before any
    /// contact.
    /// </summary>
    static GameObject MakeLava(Playground p)
    {
        GameObject lava = p.Make("Lava", new Vector3(0, 0, 8));
        Lava burn = lava.AddComponent<Lava>();
        burn.lavaInterval = 1f;
        burn.rauchParticlePrefab = Engine.Prefab("Rauch");
        Playground.Set(burn, "BurnableLayers", (LayerMask)((1 << Playground.PlayerLayer) | (1 << Playground.SphereLayer)));
        Playground.Set(burn, "burnSFX", lava.AddComponent<AudioSource>());
        p.ActivateAll();
        Engine.Frame();
        return lava;
    }

    /// <summary>
    /// Replays one Stay contact and one frame per 0.02 seconds, rounding the count: 0.9 seconds
    /// gives 45 steps and 0.2 gives 10. The lava timings below rest on this step length.
    /// </summary>
    static void StayIn(GameObject lava, GameObject obj, float seconds)
    {
        for (int i = 0; i < (int)System.Math.Round(seconds / 0.02f); i++)
        {
            Playground.Collide(lava, obj, Vector3.zero, "Stay");
            Engine.Frame();
        }
    }

    [Fact]
    public void LavaReleasesTheTetherBurnsAndRespawnsWhatStaysInIt()
    {
        Playground p = Playground.Build();
        GameObject lava = MakeLava(p);
        TetherTo(p.SphereBounce);
        p.Player.transform.position = new Vector3(0, 0, 8);

        Playground.Collide(lava, p.Player, Vector3.zero);
        Assert.False(TetherManager.Instance.IsAttached);
        Assert.True(Get<AudioSource>(lava.GetComponent<Lava>(), "burnSFX").isPlaying);
        Assert.NotNull(p.Player.transform.Find("RauchParticle"));

        // 0.9 seconds is just under lavaInterval, so the player must not have moved. Another 0.2
        // makes 1.1, so the player must be back at (0,0,-20) with the smoke child gone.
        StayIn(lava, p.Player, 0.9f);
        Assert.Equal(new Vector3(0, 0, 8), p.Player.transform.position);
        StayIn(lava, p.Player, 0.2f);
        Assert.Equal(new Vector3(0, 0, -20), p.Player.transform.position);
        Assert.Null(p.Player.transform.Find("RauchParticle"));
    }

    [Fact]
    public void LeavingLavaStartsACoolOffThatHalvesTheNextBurn()
    {
        Playground p = Playground.Build();
        GameObject lava = MakeLava(p);
        p.Player.transform.position = new Vector3(0, 0, 8);

        Playground.Collide(lava, p.Player, Vector3.zero);
        StayIn(lava, p.Player, 0.4f);
        // The sound must stop as soon as the player exits, while the smoke child is only expected
        // to be gone one frame later.
        Playground.Collide(lava, p.Player, Vector3.zero, "Exit");
        Assert.False(Get<AudioSource>(lava.GetComponent<Lava>(), "burnSFX").isPlaying);
        Engine.Frame();
        Assert.Null(p.Player.transform.Find("RauchParticle"));

        Playground.Collide(lava, p.Player, Vector3.zero);
        // On re-entry the burn must land between 0.5 and 0.7 seconds of staying, which is short of
        // the full one-second interval seen in the first test.
        StayIn(lava, p.Player, 0.5f);
        Assert.Equal(new Vector3(0, 0, 8), p.Player.transform.position);
        StayIn(lava, p.Player, 0.2f);
        Assert.Equal(new Vector3(0, 0, -20), p.Player.transform.position);
    }

    [Fact]
    public void ALongFastFallReleasesTheTetherAndRespawnsTheSphereOnItsLanding()
    {
        Playground p = Playground.Build();
        TetherTo(p.SphereBounce);
        Playground.Collide(p.SphereBounce, p.Ground, Vector3.zero);
        Assert.True(TetherManager.Instance.IsAttached);

        p.SphereBounce.transform.position = new Vector3(0, 8, 4);
        p.SphereBounce.GetComponent<Rigidbody>().velocity = new Vector3(0, -12, 0);
        Engine.Frame();
        // The body is slowed to 2 before landing. The release must therefore come from the earlier
        // 12-unit fall or the 12-unit impact velocity, not from the body's speed at the moment of
        // contact.
        p.SphereBounce.GetComponent<Rigidbody>().velocity = new Vector3(0, -2, 0);
        p.SphereBounce.transform.position = new Vector3(0, 0.5f, 4);
        Playground.Collide(p.SphereBounce, p.Ground, new Vector3(0, 12, 0));
        Assert.False(TetherManager.Instance.IsAttached);
        Assert.Equal(new Vector3(-6, 0.5f, 0), p.SphereBounce.transform.position);
        Assert.Equal(Vector3.zero, p.SphereBounce.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void APressFlattensThePlayerReleasesTheTetherAndRestoresItAfterTheCooldown()
    {
        Playground p = Playground.Build();
        GameObject press = p.Make("Press", new Vector3(0, 2, 0));
        FlattenOnCollision flatten = press.AddComponent<FlattenOnCollision>();
        flatten.playerJointPrefab = p.JointedPrefab;
        flatten.PlayerJointlessPrefab = p.JointlessPrefab;
        flatten.flattenCooldown = 0.5f;
        flatten.lerpValue = 5f;
        p.ActivateAll();
        Engine.Frame();
        TetherTo(p.SphereBounce);
        Transform model = p.Player.transform.Find("Model");

        // Enter and exit in the same frame are enough to flatten the player. playerIsFlat is
        // static, so its value is shared by every FlattenOnCollision and carries over between
        // tests.
        Playground.Trigger(press, p.Player);
        Playground.Trigger(press, p.Player, "Exit");
        Assert.True(FlattenOnCollision.playerIsFlat);
        Assert.False(TetherManager.Instance.IsAttached);
        Assert.True(GameObject.Find("PlayerCollision").GetComponent<AudioSource>().isPlaying);
        Engine.Frame();
        Assert.Equal(1, model.childCount);
        Assert.Equal(0.05f, model.GetChild(0).localScale.y, 3);
        Assert.Null(model.GetChild(0).GetChild(2).GetComponent<FixedJoint>());

        Engine.Run(1.2f);
        Assert.False(FlattenOnCollision.playerIsFlat);
        Assert.Same(p.Player.GetComponent<Rigidbody>(), model.GetChild(0).GetChild(2).GetComponent<FixedJoint>().connectedBody);
        Assert.Equal(1f, model.GetChild(0).localScale.y, 3);

        // While the player stays inside the press, it remains flat past the cooldown. Only after
        // the exit does a further 1.2 seconds restore it.
        Playground.Trigger(press, p.Player);
        Engine.Run(1.2f);
        Assert.True(FlattenOnCollision.playerIsFlat);
        Playground.Trigger(press, p.Player, "Exit");
        Engine.Run(1.2f);
        Assert.False(FlattenOnCollision.playerIsFlat);
    }

    [Fact]
    public void KnockbackPushesThePlayerAwayFromTheHitForItsImpactTimeOnly()
    {
        Playground p = Playground.Build();
        GameObject hammer = p.Make("Hammer", new Vector3(0, 1, 2));
        hammer.AddComponent<Rigidbody>();
        hammer.AddComponent<KnockBackData>().addedForce = 20f;
        GameObject slow = p.Make("SlowHammer", new Vector3(0, 1, 2));
        slow.AddComponent<Rigidbody>();
        KnockBackData byVelocity = slow.AddComponent<KnockBackData>();
        byVelocity.addedForce = 20f;
        byVelocity.useVelocity = true;
        p.ActivateAll();
        Engine.Frame();
        Rigidbody rb = p.Player.GetComponent<Rigidbody>();
        PlayerKnockback knockback = p.Player.GetComponent<PlayerKnockback>();

        Playground.Collide(p.Player, slow, Vector3.zero);
        Assert.Equal(Vector3.zero, rb.velocity);

        Playground.Collide(p.Player, hammer, Vector3.zero);
        // −20·2/√5 ≈ −17.89 is 20 times the z part of the normalized (0,1,2) hammer position, with
        // the vertical part dropped.
        Assert.Equal(new Vector3(0, 0, -20f * 2f / Mathf.Sqrt(5f)), rb.velocity);
        Assert.Equal(1.2f, GameObject.Find("eyes.001").transform.localScale.x, 3);
        Assert.True(knockback.impactParticle.isPlaying);

        // A second hit inside the impact time must not push again, so the zeroed velocity stays
        // zero.
        rb.velocity = Vector3.zero;
        Playground.Collide(p.Player, hammer, Vector3.zero);
        Assert.Equal(Vector3.zero, rb.velocity);

        Engine.Run(0.4f);
        Assert.Equal(1f, GameObject.Find("eyes.001").transform.localScale.x, 3);
        Assert.False(knockback.impactParticle.isPlaying);

        // The spikes have no Rigidbody yet push just as hard. This also shows that the earlier
        // impact time has ended.
        GameObject spikes = p.Make("Spikes", new Vector3(0, 1, 2));
        spikes.AddComponent<KnockBackData>().addedForce = 20f;
        p.ActivateAll();
        Playground.Collide(p.Player, spikes, Vector3.zero);
        Assert.Equal(new Vector3(0, 0, -20f * 2f / Mathf.Sqrt(5f)), rb.velocity);
    }

    [Fact]
    public void ATornadoThrowsWhatEntersUpwardAndSpinsItForAWhile()
    {
        Playground p = Playground.Build();
        GameObject funnel = p.Make("Tornado", new Vector3(0, 0, 20));
        TornadoPull tornado = funnel.AddComponent<TornadoPull>();
        tornado.tornadoThrowSpeed = 10f;
        tornado.afterThrowRotationDuration = 0.5f;
        tornado.afterThrowRotationSpeed = 180f;
        p.ActivateAll();
        Engine.Frame();
        Quaternion before = p.SpherePull.transform.rotation;

        Playground.Trigger(funnel, p.SpherePull);
        Assert.True(p.SpherePull.GetComponent<Rigidbody>().velocity.y >= 10f);
        Assert.True(TornadoPull.isRotating);
        Engine.Run(0.2f);
        Assert.True(Quaternion.Angle(before, p.SpherePull.transform.rotation) > 10f);
        // At 0.6 seconds the first throw's 0.5-second spin is over and isRotating is off. Yet the
        // bounce sphere, thrown 0.2 seconds later, must still turn by more than a degree in one
        // frame.
        Playground.Trigger(funnel, p.SphereBounce);
        Engine.Run(0.4f);
        Assert.False(TornadoPull.isRotating);
        Quaternion later = p.SphereBounce.transform.rotation;
        Engine.Frame();
        Assert.True(Quaternion.Angle(later, p.SphereBounce.transform.rotation) > 1f);

        // Once the sphere layer's mask is added to validLayer, the static sphere entering must be
        // left at rest.
        tornado.validLayer.Add(1 << Playground.SphereLayer);
        p.SphereStatic.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Playground.Trigger(funnel, p.SphereStatic);
        Assert.Equal(Vector3.zero, p.SphereStatic.GetComponent<Rigidbody>().velocity);
    }
}
