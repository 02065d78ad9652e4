using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PropTests : SceneTest
{
    [Fact]
    public void PropsMoveAlongTheirPathsAndTurnAsTheirCodeSays()
    {
        Playground p = Playground.Build();
        GameObject platform = p.Make("Platform", Vector3.zero);
        MoveFromTo path = platform.AddComponent<MoveFromTo>();
        Playground.Set(path, "TargetAnchors", new List<Transform> { p.Make("A", new Vector3(0, 0, 10)).transform, p.Make("B", Vector3.zero).transform });
        Playground.Set(path, "MaxSpeed", 5f);
        GameObject wheel = p.Make("Wheel", new Vector3(0, 0, 60));
        BasicObjRotation rotation = wheel.AddComponent<BasicObjRotation>();
        rotation.rotateAround = "Y";
        rotation.rotationSpeed = 10f;
        rotation.rotatesOtherObjects = true;
        rotation.speedUpOverTime = true;
        rotation.speedIncrease = 5f;
        rotation.maxSpeed = 20f;
        rotation.speedUpInterval = 0.1f;
        GameObject bat = p.Make("Bat", new Vector3(0, 0, 70));
        RotateBat rotateBat = bat.AddComponent<RotateBat>();
        rotateBat.rotationSpeed = 5f;
        rotateBat.interval = 0.1f;
        rotateBat.timer = bat.AddComponent<HasTimer>();
        GameObject arrow = p.Make("Arrow", new Vector3(0, 0, 80));
        arrow.AddComponent<MoveForward>();
        p.ActivateAll();

        Engine.Frame();
        Assert.Equal(10f, wheel.transform.eulerAngles.y, 2);
        Engine.Run(0.98f);
        Assert.Equal(20f, rotation.rotationSpeed);
        Assert.Equal(85f, arrow.transform.position.z, 2);
        Assert.True(Quaternion.Angle(Quaternion.identity, bat.transform.rotation) > 5f);
        Assert.Equal(0, path.index);
        Assert.InRange(platform.transform.position.z, 3f, 9.9f);
        Engine.Run(1f);
        Assert.Equal(1, path.index);

        Playground.Collide(wheel, p.SphereBounce, Vector3.zero);
        Assert.Same(wheel.transform, p.SphereBounce.transform.parent);
        Playground.Collide(wheel, p.SphereBounce, Vector3.zero, "Exit");
        Assert.Null(p.SphereBounce.transform.parent);
    }

    [Fact]
    public void LookersTurnTowardsThePlayerOnceALookAtTriggerIsDisabled()
    {
        Playground p = Playground.Build();
        GameObject statue = p.Make("Statue", new Vector3(0, 0, 10));
        LookAt look = statue.AddComponent<LookAt>();
        look.lookAtDistance = 20f;
        look.rotationSpeed = 90f;
        look.enabled = false;
        statue.AddComponent<AddLookAt>();
        GameObject trigger = p.Make("LookTrigger", Vector3.zero);
        trigger.AddComponent<LookAtTrigger>();
        p.ActivateAll();
        Engine.Run(0.5f);
        Assert.Equal(Quaternion.identity, statue.transform.rotation);

        trigger.SetActive(false);
        Assert.True(look.enabled);
        Engine.Run(1f);
        Assert.Equal(90f, Quaternion.Angle(Quaternion.identity, statue.transform.rotation), 0);
        Engine.Run(1.2f);
        Assert.True(Vector3.Distance(Vector3.back, statue.transform.forward) < 0.01f);

        p.Player.transform.position = new Vector3(0, 0, 100);
        Engine.Run(0.5f);
        Assert.True(Vector3.Distance(Vector3.back, statue.transform.forward) < 0.01f);
    }

    static GameObject MakePinata(Playground p)
    {
        GameObject piece = Engine.Prefab("Piece");
        piece.tag = "Piece";
        piece.AddComponent<Rigidbody>();
        GameObject spawned = Engine.Prefab("SpawnedSphere");
        spawned.AddComponent<Rigidbody>();
        GameObject pinata = p.Make("Pinata", new Vector3(0, 1, 30));
        pinata.AddComponent<BoxCollider>().isTrigger = true;
        DestructibleObj destructible = pinata.AddComponent<DestructibleObj>();
        destructible.minVelocityForDestruction = 5f;
        destructible.piecesOnDestruction = new[] { piece };
        destructible.piecesToInstantiate = 3;
        destructible.destructSize = new Vector3(2, 2, 2);
        destructible.explosionEffektSpeed = 0.2f;
        destructible.respawnOnDestruct = true;
        destructible.spawnSphereOnDestruct = true;
        Playground.Set(destructible, "bangFX", pinata.AddComponent<AudioSource>());
        Playground.Set(destructible, "explodeParticle", Engine.Prefab("Explosion").AddComponent<ParticleSystem>());
        pinata.AddComponent<SphereSpawner>().SpherePrefab = spawned;
        p.Make("Cleaner", Vector3.zero).AddComponent<DestroyOverTime>().duration = 1f;
        p.ActivateAll();
        Engine.Frame();
        return pinata;
    }

    [Fact]
    public void AFastHitBreaksTheObjectIntoPiecesThatVanishSpawnsASphereAndBringsItBack()
    {
        Playground p = Playground.Build();
        GameObject pinata = MakePinata(p);
        p.SphereBounce.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);

        Playground.Trigger(pinata, p.SphereBounce);
        p.SphereStatic.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        Playground.Trigger(pinata, p.SphereStatic);
        Assert.True(Get<AudioSource>(pinata.GetComponent<DestructibleObj>(), "bangFX").isPlaying);
        Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<ParticleSystem>(), x => x.name == "Explosion(Clone)"));
        Engine.Run(0.1f);
        Assert.True(pinata.transform.localScale.x > 1f);

        Engine.Run(0.3f);
        Assert.False(pinata.activeSelf);
        Assert.Equal(Vector3.one, pinata.transform.localScale);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Piece").Length);
        GameObject sphere = GameObject.Find("SpawnedSphere(Clone)");
        Assert.Equal(pinata.transform.position, sphere.transform.position);
        Assert.Same(pinata, sphere.GetComponent<SpawnSphereInfo>().Origin);

        Engine.Run(2.1f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Piece"));
        Assert.True(pinata.activeSelf);
        Assert.True(pinata.GetComponent<BoxCollider>().isTrigger);
    }

    [Fact]
    public void ASlowHitTurnsTheObjectSolidUntilTheBodyLeaves()
    {
        Playground p = Playground.Build();
        GameObject pinata = MakePinata(p);
        p.SphereBounce.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 2);

        Playground.Trigger(pinata, p.SphereBounce);
        Engine.Run(0.5f);
        Assert.True(pinata.activeSelf);
        Assert.False(pinata.GetComponent<BoxCollider>().isTrigger);
        Playground.Trigger(pinata, p.SphereBounce, "Exit");
        Assert.True(pinata.GetComponent<BoxCollider>().isTrigger);
    }
}
