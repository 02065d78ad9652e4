/*
 * Scene tests for checkpoints, respawning, burrow stations, the player respawn dropdown, the goal
 * with its progress count, and a scene reload. Tests build a Playground, often with a checkpoint
 * from MakeCheckPoint, and press keys through Input.SetKey or Press. They then check where
 * RespawnManager and CheckPoint put the player and spheres. Halos counts the halo children a
 * checkpoint holds.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : SceneTest
{
    /// <summary>
    /// Counts only direct children whose names start with SphereHalo; deeper descendants are not
    /// visited.
    /// </summary>
    static int Halos(GameObject checkPoint)
    {
        int count = 0;
        foreach (Transform child in checkPoint.transform)
        {
            count += child.name.StartsWith("SphereHalo") ? 1 : 0;
        }
        return count;
    }

    [Fact]
    public void SteppingOnAPadActivatesItRegistersItsSpheresAndTPutsThemBackOnTheirSlots()
    {
        Playground p = Playground.Build();
        GameObject pad = p.MakeCheckPoint("Pad", new Vector3(0, 0, 50), 2);
        p.ActivateAll();
        Engine.Frame();
        GameObject activation = pad.transform.Find("Trigger/Activation").gameObject;
        p.SphereStatic.transform.position = new Vector3(0, 0.5f, 51);

        // The static sphere entering the Activation trigger, with the player staying in it, must
        // activate the pad. The Trigger child is removed, the first mesh takes the Activation
        // material and one halo appears. By 0.6 seconds the material is Active, with sound and
        // particle playing.
        Playground.Trigger(activation, p.SphereStatic);
        Playground.Trigger(activation, p.Player, "Stay");
        Engine.Frame();
        Assert.Null(pad.transform.Find("Trigger"));
        Assert.Equal("Activation", pad.transform.Find("Mesh").GetChild(0).GetComponent<MeshRenderer>().material.name);
        Assert.Equal(1, Halos(pad));
        Engine.Run(0.6f);
        Assert.Equal("Active", pad.transform.Find("Mesh").GetChild(0).GetComponent<MeshRenderer>().material.name);
        Assert.True(Get<AudioSource>(pad.GetComponent<CheckPoint>(), "activateSFX").isPlaying);
        Assert.True(pad.transform.Find("ActiveParticle").GetComponent<ParticleSystem>().isPlaying);

        Playground.Trigger(pad, p.Player);
        p.SphereStatic.transform.position = new Vector3(30, 0.5f, 30);
        p.SphereStatic.GetComponent<Rigidbody>().velocity = new Vector3(3, 0, 0);
        // Pressing T while on the active pad must put the static sphere back on its slot at
        // (-2,0.5,52), with its velocity and behaviour strength cleared.
        Input.SetKey(KeyCode.T, true);
        Playground.Trigger(pad, p.Player, "Stay");
        Engine.Frame();
        Input.SetKey(KeyCode.T, false);
        Assert.Equal(new Vector3(-2, 0.5f, 52), p.SphereStatic.transform.position);
        Assert.Equal(Vector3.zero, p.SphereStatic.GetComponent<Rigidbody>().velocity);
        Assert.Equal(0f, p.SphereStatic.GetComponent<StaticBehaviour>().currentBehaviourStrength);

        // A held T places the sphere only once. Moving it away and staying again while T is still
        // down leaves it where it is. T on the pad must not start the player's own respawn.
        p.SphereStatic.transform.position = new Vector3(30, 0.5f, 30);
        Playground.Trigger(pad, p.Player, "Stay");
        Input.SetKey(KeyCode.T, true);
        Engine.Frame(0.01f);
        Playground.Trigger(pad, p.Player, "Stay");
        Assert.Equal(new Vector3(-2, 0.5f, 52), p.SphereStatic.transform.position);
        p.SphereStatic.transform.position = new Vector3(30, 0.5f, 30);
        Playground.Trigger(pad, p.Player, "Stay");
        Input.SetKey(KeyCode.T, false);
        Assert.Equal(new Vector3(30, 0.5f, 30), p.SphereStatic.transform.position);
        Assert.False(RespawnManager.Instance.respawning);
    }

    [Fact]
    public void ACheckPointWhoseSlotsRunOutPlacesNoFurtherSphereUntilOneIsFreedAndItsPlayerMarkerHoldsThePlayer()
    {
        // The pad is made by a separate Playground before Playground.Build runs, gets a Player
        // marker under Positions, and is activated only after Build.
        Playground early = new Playground();
        GameObject pad = early.MakeCheckPoint("Pad", new Vector3(0, 0, 50), 1);
        Playground.Child("Player", pad.transform.Find("Positions"));
        Playground p = Playground.Build();
        early.ActivateAll();
        Engine.Frame();
        CheckPoint checkPoint = pad.GetComponent<CheckPoint>();
        checkPoint.Activate();
        // With one slot, the first registered sphere takes it and the second gets none. The halo
        // count stays 1, and the second sphere's respawn position is Vector3.zero.
        checkPoint.RegisterSphere(p.SphereStatic);
        checkPoint.RegisterSphere(p.SphereBounce);
        Engine.Frame();
        Assert.Equal(1, Halos(pad));

        RespawnPositions positions = pad.GetComponentInChildren<RespawnPositions>();
        Assert.Equal(new Vector3(-2, 0.5f, 52), positions.GetRespawnPosition(p.SphereStatic));
        Assert.Equal(Vector3.zero, positions.GetRespawnPosition(p.SphereBounce));
        Assert.Equal(new Vector3(0, 0, 50), positions.GetRespawnPosition(p.Player));

        // Removing the static sphere frees its slot, so the pull sphere takes the same position
        // without adding a halo.
        checkPoint.RemoveSphere(p.SphereStatic);
        checkPoint.RegisterSphere(p.SpherePull);
        Engine.Frame();
        Assert.Equal(1, Halos(pad));
        Assert.Equal(new Vector3(-2, 0.5f, 52), positions.GetRespawnPosition(p.SpherePull));
    }

    [Fact]
    public void TSinksThePlayerOnceThenItRisesAtItsCheckPointAndMovesAgain()
    {
        Playground p = Playground.Build();
        int respawns = 0;
        RespawnManager.Instance.RespawnEvent.AddListener(() => respawns++);
        p.Player.transform.position = new Vector3(15, 0, 15);
        Transform model = p.Player.transform.Find("Model");

        // Holding T with forward input must start the respawn within 0.2 seconds and keep the
        // player in place with zero velocity. It must also remove the model's joint and shrink the
        // model below 0.9 in y.
        Input.SetKey(KeyCode.T, true);
        Input.SetAxis("Vertical", 1f);
        Engine.Run(0.2f);
        Assert.True(RespawnManager.Instance.respawning);
        Assert.Equal(Vector3.zero, p.Player.GetComponent<Rigidbody>().velocity);
        Assert.Equal(new Vector3(15, 0, 15), p.Player.transform.position);
        Assert.Null(model.GetChild(0).GetChild(2).GetComponent<FixedJoint>());
        Assert.True(model.GetChild(0).localScale.y < 0.9f);

        // By 0.6 seconds the player is at the start checkpoint. By 1.6 seconds the event has fired
        // exactly once, even though T is still held.
        Engine.Run(0.4f);
        Assert.Equal(new Vector3(0, 0, -20), p.Player.transform.position);
        Engine.Run(1f);
        Assert.Equal(1, respawns);
        Assert.False(RespawnManager.Instance.respawning);
        Assert.Same(p.Player.GetComponent<Rigidbody>(), model.GetChild(0).GetChild(2).GetComponent<FixedJoint>().connectedBody);

        // Once T is released, forward input must move the player again.
        Input.SetKey(KeyCode.T, false);
        Engine.Run(0.1f);
        Assert.True(p.Player.GetComponent<Rigidbody>().velocity.z > 0f);
    }

    [Fact]
    public void DeathZonesAndRespawnTriggersSendObjectsBackAndSpawnedSpheresReturnToTheirSpawner()
    {
        Playground p = Playground.Build();
        GameObject deathZone = p.Make("DeathZone", Vector3.zero);
        deathZone.tag = "deathZone";
        deathZone.AddComponent<BoxCollider>().isTrigger = true;
        GameObject respawnTrigger = p.Make("RespawnTrigger", Vector3.zero);
        respawnTrigger.AddComponent<BoxCollider>().isTrigger = true;
        respawnTrigger.AddComponent<RespawnOnCollision>();
        GameObject spawner = p.Make("Spawner", new Vector3(5, 1, 5));
        spawner.AddComponent<BoxCollider>();
        p.ActivateAll();
        Engine.Frame();

        // The sphere is moved far off and sent through the tagged death zone; it must come back to
        // (-6,0.5,0).
        p.SphereBounce.transform.position = new Vector3(9, -30, 9);
        Playground.Trigger(p.SphereBounce, deathZone);
        Assert.Equal(new Vector3(-6, 0.5f, 0), p.SphereBounce.transform.position);

        RespawnManager.Instance.RegisterCheckpoint(p.StartCheckPoint.GetComponent<CheckPoint>(), p.SphereStatic);
        Playground.Trigger(respawnTrigger, p.SphereStatic);
        Assert.Equal(new Vector3(0, 0, -20), p.SphereStatic.transform.position);

        // For a sphere with a spawner origin, the respawn trigger re-enables the spawner and makes
        // its collider a trigger. It also drops the sphere to y −500 and destroys it within 1.1
        // seconds.
        spawner.SetActive(false);
        p.SpherePull.AddComponent<SpawnSphereInfo>().Origin = spawner;
        Playground.Trigger(respawnTrigger, p.SpherePull);
        Assert.True(spawner.activeSelf);
        Assert.True(spawner.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal(-500f, p.SpherePull.transform.position.y);
        Engine.Run(1.1f);
        Assert.True(p.SpherePull == null);
    }

    [Fact]
    public void ABurrowStationShowsItsCameraAndSpaceSendsThePlayerToItsCheckPoint()
    {
        Playground p = Playground.Build();
        GameObject pad = p.MakeCheckPoint("Pad", new Vector3(0, 0, 50), 1);
        GameObject levelCamera = p.Make("LevelCamera", Vector3.zero);
        GameObject station = p.Make("Station", new Vector3(10, 0, 0));
        BurrowStation burrowStation = station.AddComponent<BurrowStation>();
        Playground.Set(burrowStation, "LevelCamera", levelCamera);
        Playground.Set(burrowStation, "TargetCheckPoint", pad.GetComponent<CheckPoint>());
        p.ActivateAll();
        levelCamera.SetActive(false);
        Engine.Frame();

        Playground.Trigger(station, p.Player);
        Assert.True(levelCamera.activeSelf);
        // Space must move the player to the target checkpoint without starting a jump. The camera
        // stays on until W turns it off a second later.
        Press(KeyCode.Space);
        Assert.Equal(new Vector3(0, 0, 50), p.Player.transform.position);
        Assert.False(p.Player.GetComponent<PlayerJump>().Jumping);
        Assert.True(levelCamera.activeSelf);

        Engine.Run(1f);
        Press(KeyCode.W);
        Assert.False(levelCamera.activeSelf);
    }

    [Fact]
    public void TheRespawnDropdownMovesThePlayerToTheChosenPlaceAndReleasesTheTether()
    {
        Playground p = Playground.Build();
        GameObject a = p.Make("SpawnA", new Vector3(1, 0, 1));
        GameObject b = p.Make("SpawnB", new Vector3(2, 0, 30));
        GameObject manager = p.Make("GameManager", Vector3.zero);
        TMP_Dropdown dropdown = manager.AddComponent<TMP_Dropdown>();
        GameManager game = manager.AddComponent<GameManager>();
        game.PlayerRespawnPositions = new List<GameObject> { a, b };
        game.playerRespawnDropdown = dropdown;
        game.playerRespawn = p.Player.AddComponent<Respawn>();
        game.playerRespawn.thisRespawns = Respawn.respawnTypes.ByObj;
        game.playerRespawn.respawnOffset = new Vector3(0, 1, 0);
        p.ActivateAll();
        Engine.Frame();
        TetherTo(p.SphereBounce);

        // Index 1 picks SpawnB, and respawnOffset is added: (2,0,30) + (0,1,0) = (2,1,30). The
        // tether is released as well.
        dropdown.value = 1;
        game.RespawnPlayer();
        Assert.Equal(new Vector3(2, 1, 30), p.Player.transform.position);
        Assert.False(TetherManager.Instance.IsAttached);
    }

    [Fact]
    public void ASphereInTheGoalIsReleasedCountedOnceCheeredAndTheLastObstacleSinksAway()
    {
        Playground p = Playground.Build();
        GameObject second = p.Make("Obstacle2", new Vector3(4, 2, 40));
        p.Progress.GetComponent<ProgressManager>().ProgressObstacles.Insert(0, second);
        p.ActivateAll();
        Goal goal = p.Goal.GetComponent<Goal>();
        TetherTo(p.SphereBounce);
        RespawnManager.Instance.RegisterCheckpoint(p.StartCheckPoint.GetComponent<CheckPoint>(), p.SphereBounce);
        p.SphereBounce.transform.position = new Vector3(0, 0.5f, 12);

        // The same sphere entering twice must be counted once. The goal also releases the tether,
        // plays the win sound, and activates and plays the confetti.
        Playground.Trigger(p.Goal, p.SphereBounce);
        Playground.Trigger(p.Goal, p.SphereBounce);
        Assert.False(TetherManager.Instance.IsAttached);
        Assert.Equal("2/4", p.ProgressText.text);
        Assert.True(Get<AudioSource>(goal, "winSFX").isPlaying);
        Assert.True(goal.confettiParticle.gameObject.activeSelf);
        Assert.True(goal.confettiParticle.isPlaying);

        // After scoring, Respawn returns the sphere to where it entered the goal, not to the start
        // checkpoint it was registered with.
        RespawnManager.Instance.Respawn(p.SphereBounce);
        Assert.Equal(new Vector3(0, 0.5f, 12), p.SphereBounce.transform.position);
        Playground.Trigger(p.Goal, p.SphereStatic);
        Assert.Equal("3/4", p.ProgressText.text);

        // After 0.6 seconds the rock sound plays and the obstacle has started sinking below y 2.
        // By 1.8 seconds both obstacles are destroyed and the confetti is switched off.
        Engine.Run(0.6f);
        Assert.True(Get<AudioSource>(p.Progress.GetComponent<ProgressManager>(), "RockSFX").isPlaying);
        Assert.True(p.Obstacle.transform.position.y < 2f);
        Engine.Run(1.2f);
        Assert.True(p.Obstacle == null);
        Assert.True(second == null);
        Assert.False(goal.confettiParticle.gameObject.activeSelf);
    }

    [Fact]
    public void AReloadedSceneCountsItsGoalsAndRespawnsWithNoneOfTheOldScenesListeners()
    {
        Playground old = Playground.Build();
        // Reloading scene 0 destroys the old objects. In the new scene the goal must count once
        // and T must respawn the player normally, so no listener from the old scene reacts.
        SceneManager.LoadScene(0);
        Engine.Frame();
        Assert.True(old.Player == null);
        Playground p = Playground.Build();

        p.SphereBounce.transform.position = p.Goal.transform.position;
        Playground.Trigger(p.Goal, p.SphereBounce);
        Assert.Equal("2/4", p.ProgressText.text);
        Engine.Run(2f);
        Assert.True(p.Obstacle == null);

        p.Player.transform.position = new Vector3(15, 0, 15);
        Press(KeyCode.T, 0.3f);
        Engine.Run(2f);
        Assert.Equal(new Vector3(0, 0, -20), p.Player.transform.position);
        Assert.False(RespawnManager.Instance.respawning);
    }
}
