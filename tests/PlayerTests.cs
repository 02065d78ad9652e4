using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    [Fact]
    public void MoveFollowsTheCameraUpToMaxVelocityDragsToAStopAndFallsFasterInTheAir()
    {
        Playground p = Playground.Build();
        Rigidbody rb = p.Player.GetComponent<Rigidbody>();
        PlayerGroundCheck ground = p.Player.GetComponent<PlayerGroundCheck>();
        ManageMoveParticle dirt = p.Player.GetComponent<ManageMoveParticle>();
        Assert.True(ground.Grounded);

        Input.SetAxis("Horizontal", 1f);
        Engine.Run(0.5f);
        Assert.InRange(rb.velocity.x, 7.5f, 8.5f);
        Assert.InRange(rb.velocity.z, -0.01f, 0.01f);
        Assert.True(dirt.staticDirtParticle.isPlaying);
        Assert.True(dirt.dirtWaveParticle.emission.rateOverTime.constant > 0f);

        Input.SetAxis("Horizontal", 0f);
        Engine.Run(0.3f);
        Assert.InRange(rb.velocity.x, 0f, 0.1f);
        Assert.Equal(0f, dirt.dirtWaveParticle.emission.rateOverTime.constant);

        p.Player.transform.position = new Vector3(0, 3, 0);
        rb.velocity = Vector3.zero;
        Engine.Frame();
        Assert.False(ground.Grounded);
        Assert.True(rb.velocity.y < 0f);
        Assert.True(dirt.jumpDirtParticle.gameObject.activeSelf);
        Assert.False(dirt.staticDirtParticle.gameObject.activeSelf);
    }

    [Fact]
    public void JumpGivesOneVelocityChangePerPressLandsOnTheGroundAndWaitsWhileFlat()
    {
        Playground p = Playground.Build();
        Rigidbody rb = p.Player.GetComponent<Rigidbody>();
        PlayerJump jump = p.Player.GetComponent<PlayerJump>();

        Input.SetKey(KeyCode.Space, true);
        Engine.Frame();
        Assert.True(jump.Jumping);
        Assert.Equal(8f, rb.velocity.y, 3);

        rb.velocity = Vector3.zero;
        Engine.Run(0.2f);
        Assert.False(jump.Jumping);
        Assert.Equal(0f, rb.velocity.y);

        Input.SetKey(KeyCode.Space, false);
        FlattenOnCollision.playerIsFlat = true;
        Press(KeyCode.Space);
        Assert.False(jump.Jumping);

        FlattenOnCollision.playerIsFlat = false;
        Press(KeyCode.Space);
        Assert.True(jump.Jumping);
    }

    [Fact]
    public void DashPushesForwardForItsIntervalThenTheCooldownHoldsTheNextDash()
    {
        Playground p = Playground.Build();
        Rigidbody rb = p.Player.GetComponent<Rigidbody>();
        PlayerDash dash = p.Player.GetComponent<PlayerDash>();

        Input.SetKey(KeyCode.LeftShift, true);
        Engine.Frame();
        Assert.True(dash.Dashing);
        Assert.True(rb.velocity.z > 0.5f);
        Assert.True(Get<ParticleSystem>(dash, "DashParticle").isPlaying);

        Engine.Run(0.1f);
        Assert.False(dash.Dashing);
        Assert.True(rb.velocity.z < 0.5f);
        Input.SetKey(KeyCode.LeftShift, false);
        Engine.Frame();

        Press(KeyCode.LeftShift);
        Assert.False(dash.Dashing);

        Engine.Run(1f);
        Input.SetKey(KeyCode.LeftShift, true);
        Engine.Frame();
        Assert.True(dash.Dashing);
    }

    [Fact]
    public void KickChargesWhileHeldTintsTheMeshesAndPushesNearSpheresAwayOnRelease()
    {
        Playground p = Playground.Build();
        PlayerKick kick = p.Player.GetComponent<PlayerKick>();
        PlayerKickParticles particles = p.Player.GetComponent<PlayerKickParticles>();
        Transform model = p.Player.transform.Find("Model").GetChild(0);
        Color eyes = model.GetChild(1).GetComponent<MeshRenderer>().material.color;
        Color flower = model.GetChild(4).GetComponent<MeshRenderer>().material.color;
        p.SphereStatic.transform.position = new Vector3(0, 0.5f, 2);

        Input.SetMouseButton(1, true);
        Engine.Run(0.5f);
        Assert.Equal(150f, kick.KickForce, 2);
        Assert.NotEqual(eyes, model.GetChild(1).GetComponent<MeshRenderer>().material.color);
        Assert.Equal(flower, model.GetChild(4).GetComponent<MeshRenderer>().material.color);
        Assert.True(particles.chargeParticle.isPlaying);

        Input.SetMouseButton(1, false);
        Engine.Frame();
        Vector3 push = p.SphereStatic.GetComponent<Rigidbody>().velocity;
        Assert.Equal(150f, push.magnitude, 1);
        Assert.True(push.z > 0f);
        Assert.Equal(0f, kick.KickForce);
        Assert.True(particles.kickParticle.isPlaying);
        Assert.Equal(-3f, particles.kickParticle.main.startSpeed.constant, 3);
    }

    [Fact]
    public void KickChargeStopsAtItsMaximumAndAMissPlaysTheDeChargeWithoutPushing()
    {
        Playground p = Playground.Build();
        PlayerKick kick = p.Player.GetComponent<PlayerKick>();
        PlayerKickParticles particles = p.Player.GetComponent<PlayerKickParticles>();

        Input.SetMouseButton(1, true);
        Engine.Run(3f);
        Assert.Equal(600f, kick.KickForce, 2);

        Input.SetMouseButton(1, false);
        Engine.Frame();
        Assert.Equal(0f, kick.KickForce);
        Assert.True(Get<AudioSource>(kick, "deChargeSFX").isPlaying);
        Assert.False(Get<AudioSource>(kick, "KickSFX").isPlaying);
        Assert.False(particles.kickParticle.isPlaying);
        Assert.True(particles.chargeParticle.isPlaying);
        Assert.Equal(Vector3.zero, p.SphereStatic.GetComponent<Rigidbody>().velocity);
    }
}
