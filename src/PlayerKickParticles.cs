/*
 * Tints the player's model meshes toward endColor while a kick charges, and plays the charge and
 * kick particles. PlayerKick events drive it: onKick reverses the charge particle, onKickHit fires
 * a kick burst sized by strength, and both set kicking, which Update clears once the charge
 * particle has stopped. Meshes come from the children of the model's first child. When any of them
 * has been destroyed, Update rebuilds the mesh list and defaultColors together while the player is
 * not flat, so the two stay index-aligned. The mesh at index 4 is set back to its own default
 * color after every tint.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerKickParticles : MonoBehaviour
{
    /// <summary>
    /// Starting true makes the first Update reset the charge particle once it reports stopped.
    /// </summary>
    [HideInInspector] public bool kicking = true;
    public List<MeshRenderer> playerMeshes = new List<MeshRenderer>();
    public List<Color> defaultColors = new List<Color>();
    public GameObject playerModel;
    public PlayerKick playerKick;
    public ParticleSystem chargeParticle;
    ParticleSystem.MainModule chargeMain;
    public float chargeParticleSpeed;
    float defaultChargeSpeed;
    public ParticleSystem kickParticle;
    public ParticleSystem staticDirtParticle;
    MeshRenderer Flower;
    Color defaultColor;
    public Color endColor;
    public float colorStep;
    bool lerpDone;
    bool reCalcMesh;

    void Start()
    {
        chargeMain = chargeParticle.main;
        chargeMain.simulationSpeed = chargeParticleSpeed;
        // Stored so the reset in Update can restore the sign after PlayReverseCharge negates the
        // start speed.
        defaultChargeSpeed = chargeMain.startSpeed.constant;

        playerKick.onKickHit += PlayKickParticle;
        playerKick.onKick += ReleaseCharge;
        playerMeshes = GetMeshes();

        for (int i = 1; i <= playerMeshes.Count -1; i++)
        {
            if (playerMeshes[i] == null)
            {
                return;
            }

            playerMeshes[i].material.color = defaultColors[i];
        }
    }

    List<MeshRenderer> GetMeshes()
    {
        List<MeshRenderer> meshes = new List<MeshRenderer>();
        foreach (Transform item in playerModel.transform.GetChild(0).transform)
        {
            meshes.Add(item.gameObject.GetComponent<MeshRenderer>());
            defaultColors.Add(item.gameObject.GetComponent<MeshRenderer>().material.color);
        }

        // Index 4 is read as the flower mesh, so the model needs at least five children.
        Flower = meshes[4];
        return meshes;
    }

    void Update()
    {
        if (playerKick.KickForce > 1 && !kicking && !FlattenOnCollision.playerIsFlat)
        {
            ChargeColor();
        }
        else
        {
            ResetColor();
        }

        if (kicking && chargeParticle.isStopped)
        {
            kicking = false;
            chargeMain.startSpeed = defaultChargeSpeed;
            chargeMain.simulationSpeed = chargeParticleSpeed;
            chargeParticle.Clear();
            chargeParticle.Stop();
        }

        foreach (MeshRenderer mesh in playerMeshes)
        {
            if(mesh == null)
            {
                reCalcMesh = true;
            }
        }

        if(reCalcMesh == true && FlattenOnCollision.playerIsFlat == false)
        {
            playerMeshes.Clear();
            defaultColors.Clear();
            playerMeshes = GetMeshes();
            reCalcMesh = false;
        }
    }

    void ChargeColor()
    {
        if (!chargeParticle.isPlaying && !lerpDone)
        {
            chargeParticle.Play();
        }

        for (int i = playerMeshes.Count - 1; i >= 0; --i)
        {
            if(playerMeshes[i] == null)
            {
                return;
            }

            // LerpColor paints every mesh, so each pass overwrites the previous one and the pass
            // at index 0 sets the final color; the step grows with Time.time and is scaled by
            // KickForce.
            LerpColor(playerMeshes[i].material.color, endColor , (Time.time * Time.deltaTime) / (colorStep * 10000), playerKick.KickForce);
        }

        Flower.material.color = defaultColors[4];

        // Near full charge, lerpDone stops ChargeColor from restarting the charge particle.
        if(playerKick.KickForce >= playerKick.MaxKickForce -1 )
        {
            lerpDone = true;
        }
        else
        {
            lerpDone = false;
        }
    }

    void ResetColor()
    {
        for(int i = playerMeshes.Count -1; i >= 0; --i)
        {
            if (playerMeshes[i] == null)
            {
                return;
            }
            LerpColor(playerMeshes[i].material.color, defaultColors[i], (Time.time * Time.deltaTime) / (colorStep * 10000), 10000);
        }

        Flower.material.color = defaultColors[4];
    }


    void LerpColor(Color startColor, Color endColor,float step, float speed)
    {
        Color currentcolor = Color.Lerp(startColor, endColor, step * speed);
        foreach (MeshRenderer mesh in playerMeshes)
        {
            mesh.material.color = currentcolor;
        }
    }

    void PlayKickParticle(float strength)
    {
        kicking = true;
        //play particle
        var velocity = kickParticle.main;
        var emission = kickParticle.emission;

        // Strength 500 gives a start speed of -10 and a burst of 50 particles; the negative speed
        // reverses the particles' direction relative to the emitter.
        float speed = -Mathf.Abs(strength / 50);
        velocity.startSpeed = speed;

        float emissionValue = Mathf.Abs(strength / 10);
        emission.SetBurst(0, new ParticleSystem.Burst(0, emissionValue));


        PlayReverseCharge(6);
        staticDirtParticle.Clear();
        kickParticle.Play();
    }

    void ReleaseCharge(float x, LayerMask y)
    {
        kicking = true;
        PlayReverseCharge(7);
    }

    void PlayReverseCharge(float speed)
    {
        var velocity = chargeMain;

        velocity.startSpeed = -velocity.startSpeed.constant;
        velocity.simulationSpeed = speed;
        chargeParticle.Play();

    }
}
