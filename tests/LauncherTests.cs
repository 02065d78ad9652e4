/*
 * Scene tests for the movers: launch pads, the stomper, the swing and see-saw, pull centres and
 * bumpers, and objects that resize or wobble when hit. Each test builds a Playground, adds
 * components and sets their private fields through Playground.Set. It then activates the scene and
 * drives contacts with Playground.Collide and Playground.Trigger, while Engine.Run advances time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LauncherTests : SceneTest
{
    [Fact]
    public void PadsLaunchAlongTheirDirectionOrAtARandomUpwardTiltWithParticlesToMatch()
    {
        Playground p = Playground.Build();
        GameObject pad = p.Make("LaunchPad", Vector3.zero);
        LaunchPad launch = pad.AddComponent<LaunchPad>();
        Playground.Set(launch, "launchDirection", new Vector3(0, 1, 0));
        Playground.Set(launch, "launchForce", 100f);
        ParticleSystem yay = Playground.Particles("Yay", pad.transform);
        Playground.Set(launch, "yayParticle", yay);
        Playground.Set(launch, "geysirSFX", pad.AddComponent<AudioSource>());
        GameObject randomPad = p.Make("RandomPad", Vector3.zero);
        RandomLaunchPad random = randomPad.AddComponent<RandomLaunchPad>();
        Playground.Set(random, "yayParticle", Playground.Particles("Yay", randomPad.transform));
        Playground.Set(random, "geysirSFX", randomPad.AddComponent<AudioSource>());
        p.ActivateAll();
        Engine.Frame();

        // The velocity must be exactly launchDirection times launchForce, (0,1,0)·100. The pad's
        // particle must also end up with 14 in its second burst and a maximum start speed of 4.2.
        Playground.Collide(pad, p.SphereStatic, Vector3.zero);
        Assert.Equal(new Vector3(0, 100, 0), p.SphereStatic.GetComponent<Rigidbody>().velocity);
        Assert.True(yay.isPlaying);
        Assert.Equal(14f, yay.emission.GetBurst(1).count.constant, 3);
        Assert.Equal(4.2f, yay.main.startSpeed.constantMax, 3);
        Assert.True(Get<AudioSource>(launch, "geysirSFX").isPlaying);

        // The random pad has no direction or force set, so only ranges are checked. Upward speed
        // must be between 250 and 666, and each horizontal part no larger than that, which is a
        // tilt of at most 45 degrees per axis.
        Playground.Collide(randomPad, p.SphereBounce, Vector3.zero);
        Vector3 v = p.SphereBounce.GetComponent<Rigidbody>().velocity;
        Assert.InRange(v.y, 250f, 666f);
        Assert.InRange(Mathf.Abs(v.x), 0f, v.y);
        Assert.InRange(Mathf.Abs(v.z), 0f, v.y);
    }

    [Fact]
    public void AStomperShootsAtTheGroundThenFreezesDustsAndPullsBackUp()
    {
        Playground p = Playground.Build();
        GameObject stomper = p.Make("Stomper", new Vector3(0, 10, 30));
        Rigidbody rb = stomper.AddComponent<Rigidbody>();
        ShootForwardInInterval shoot = stomper.AddComponent<ShootForwardInInterval>();
        shoot.shootSpeed = 2f;
        shoot.stompParticle = Playground.Particles("StompParticle", stomper.transform);
        Playground.Set(shoot, "GroundLayers", (LayerMask)(1 << Playground.GroundLayer));
        Playground.Set(shoot, "stomperSFX", stomper.AddComponent<AudioSource>());
        p.ActivateAll();

        // After 2.1 seconds with no ground contact, the stomper must be moving down at 20 units
        // per second.
        Engine.Run(2.1f);
        Assert.Equal(new Vector3(0, -20, 0), rb.velocity);

        // Touching the ground reverses it to 20 upward and sets every constraint flag except
        // FreezePositionY, so only vertical movement remains. It also plays the stomp sound and
        // spawns a StompParticle clone.
        Playground.Trigger(stomper, p.Ground);
        Assert.Equal(new Vector3(0, 20, 0), rb.velocity);
        Assert.Equal(~RigidbodyConstraints.FreezePositionY, rb.constraints);
        Assert.True(Get<AudioSource>(shoot, "stomperSFX").isPlaying);
        Assert.NotNull(GameObject.Find("StompParticle(Clone)"));

        // 1.1 seconds later the stomper has stopped and the dust clone is gone.
        Engine.Run(1.1f);
        Assert.Equal(Vector3.zero, rb.velocity);
        Assert.Null(GameObject.Find("StompParticle(Clone)"));
    }

    [Fact]
    public void ASwingReversesOnEachPassAndASeeSawHingesItselfToItsBase()
    {
        Playground p = Playground.Build();
        GameObject hook = p.Make("SwingHook", new Vector3(0, 5, 30));
        hook.AddComponent<HingeJoint>();
        GameObject pendulum = Playground.Child("Pendulum", hook.transform);
        Rigidbody swingRb = pendulum.AddComponent<Rigidbody>();
        pendulum.AddComponent<BoxCollider>();
        SwingObj swing = hook.AddComponent<SwingObj>();
        swing.swingsAutomatically = true;
        swing.swingSpeed = 3f;
        Playground.Set(swing, "swingSFX", hook.AddComponent<AudioSource>());
        GameObject board = p.Make("Board", new Vector3(10, 1, 30));
        Rigidbody boardRb = board.AddComponent<Rigidbody>();
        SeeSaw seeSaw = board.AddComponent<SeeSaw>();
        seeSaw.Axis = new Vector3(1, 0, 0);
        seeSaw.seeSawMass = 5f;
        GameObject stand = p.Make("seesaw base", new Vector3(10, 0, 30));
        stand.AddComponent<Rigidbody>();
        stand.AddComponent<BoxCollider>();
        p.ActivateAll();
        Engine.Frame();

        // On start, the hinge connects to the pendulum's body, which moves at swingSpeed along z.
        // A trigger pass plays the sound and reverses the velocity on the next frame.
        Assert.Same(swingRb, hook.GetComponent<HingeJoint>().connectedBody);
        Assert.Equal(new Vector3(0, 0, 3), swingRb.velocity);
        Playground.Trigger(hook, pendulum);
        Assert.True(Get<AudioSource>(swing, "swingSFX").isPlaying);
        Engine.Frame();
        Assert.Equal(new Vector3(0, 0, -3), swingRb.velocity);

        // Hitting the base attaches the board: gravity goes off and a HingeJoint links it to the
        // base's body on the given axis. The board's mass becomes seeSawMass and the base's own
        // collider is disabled.
        Playground.Collide(board, stand, Vector3.zero);
        Engine.Frame();
        Assert.True(seeSaw.attached);
        Assert.False(boardRb.useGravity);
        Assert.Same(stand.GetComponent<Rigidbody>(), board.GetComponent<HingeJoint>().connectedBody);
        Assert.Equal(new Vector3(1, 0, 0), board.GetComponent<HingeJoint>().axis);
        Assert.Equal(5f, boardRb.mass);
        Assert.False(stand.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void PullersAndPushersMoveWhatTouchesThem()
    {
        Playground p = Playground.Build();
        GameObject center = p.Make("PullCenter", new Vector3(0, 0.5f, 20));
        PullToCenter pull = center.AddComponent<PullToCenter>();
        pull.pullableLayers = 1 << Playground.SphereLayer;
        pull.pullSpeed = 3f;
        GameObject bumper = p.Make("Bumper", new Vector3(-8, 0.5f, 0));
        bumper.AddComponent<AddForceOnCollision>().addedForce = 10f;
        p.ActivateAll();
        Engine.Frame();
        Rigidbody pulled = p.SpherePull.GetComponent<Rigidbody>();
        // The pull sphere sits 2 units along x from the centre, so the pull must point toward −x.
        p.SpherePull.transform.position = new Vector3(2, 0.5f, 20);

        // The static sphere also enters, but only the pull sphere's velocity is checked. After the
        // static sphere is destroyed, a Stay must still pull with the same −0.12.
        Playground.Trigger(center, p.SpherePull);
        Playground.Trigger(center, p.SphereStatic);
        Playground.Trigger(center, p.SpherePull, "Stay");
        Playground.Trigger(center, p.SphereStatic, "Stay");
        Assert.Equal(new Vector3(-0.12f, 0, 0), pulled.velocity);
        Object.Destroy(p.SphereStatic);
        Engine.Frame();
        // The velocity is zeroed so the next assert measures a single Stay.
        pulled.velocity = Vector3.zero;
        Playground.Trigger(center, p.SpherePull, "Stay");
        Assert.Equal(new Vector3(-0.12f, 0, 0), pulled.velocity);
        Playground.Trigger(center, p.SpherePull, "Exit");
        Playground.Trigger(center, p.SpherePull, "Stay");
        Assert.Equal(new Vector3(-0.12f, 0, 0), pulled.velocity);

        // The bumper must push the sphere at its addedForce of 10 along +x.
        Playground.Collide(bumper, p.SphereBounce, Vector3.zero);
        Assert.Equal(new Vector3(10, 0, 0), p.SphereBounce.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void HitsResizeOrWobbleAnObjectForAWhile()
    {
        Playground p = Playground.Build();
        GameObject mushroom = p.Make("Mushroom", new Vector3(0, 0, 30));
        ChangeSizeOnCollision size = mushroom.AddComponent<ChangeSizeOnCollision>();
        size.maxSizeChange = new Vector3(3, 3, 3);
        size.sizeChangeDuration = 0.5f;
        size.minCollisionVelocity = 2f;
        size.validLayers = new List<LayerMask> { 1 << Playground.SphereLayer };
        GameObject jelly = p.Make("Jelly", new Vector3(5, 0, 30));
        MeshFilter filter = jelly.AddComponent<MeshFilter>();
        filter.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right } };
        CollisionWobble wobble = jelly.AddComponent<CollisionWobble>();
        wobble.filter = filter;
        wobble.randomPos = 0.2f;
        wobble.duration = 0.2f;
        p.ActivateAll();
        Engine.Frame();

        // A ground hit at speed 5 (ground is not in validLayers) must not resize the mushroom, nor
        // a sphere hit at 1, below minCollisionVelocity 2. A sphere hit at 5 does resize it. After
        // 0.52 seconds, past sizeChangeDuration 0.5, the scale must be back to one.
        Playground.Collide(mushroom, p.Ground, new Vector3(0, 5, 0));
        Playground.Collide(mushroom, p.SphereBounce, new Vector3(0, 1, 0));
        Assert.Equal(Vector3.one, mushroom.transform.localScale);
        Playground.Collide(mushroom, p.SphereBounce, new Vector3(0, 5, 0));
        Assert.NotEqual(Vector3.one, mushroom.transform.localScale);
        Engine.Run(0.52f);
        Assert.Equal(Vector3.one, mushroom.transform.localScale);

        // The wobble displaces the mesh vertices for its 0.2-second duration: vertex 1 is moved at
        // 0.1 seconds and back by 0.5.
        Playground.Collide(jelly, p.SphereBounce, Vector3.zero);
        Engine.Run(0.1f);
        Assert.NotEqual(Vector3.up, filter.mesh.vertices[1]);
        Engine.Run(0.4f);
        Assert.Equal(Vector3.up, filter.mesh.vertices[1]);
    }
}
