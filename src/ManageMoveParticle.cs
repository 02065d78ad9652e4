/*
 * Drives the player's dirt particle effects from movement and grounding state each frame.
 * MoveParticle sets the dirt wave's emission from Rigidbody speed and plays or pauses the static
 * dirt. Update then shows the jump dirt in place of the static and wave effects while the player
 * is airborne or FlattenOnCollision.playerIsFlat is set.
 */
using UnityEngine;

public class ManageMoveParticle : MonoBehaviour
{
    public ParticleSystem staticDirtParticle;
    public ParticleSystem jumpDirtParticle;
    public ParticleSystem dirtWaveParticle;
    Rigidbody thisRb;
    public float Speed;
    PlayerJump playerJump;
    PlayerGroundCheck playerGroundCheck;
    PlayerMovement playerMovement;
    PlayerKickParticles playerKickParticle;
    public Vector3 groundedPos;
    Vector3 defaultLocalPos;

    void Start()
    {
        thisRb = GetComponent<Rigidbody>();
        playerJump = GetComponent<PlayerJump>();
        playerMovement = GetComponent<PlayerMovement>();
        playerGroundCheck = GetComponent<PlayerGroundCheck>();
        playerKickParticle = GetComponent<PlayerKickParticles>();

        staticDirtParticle.Play();

        playerJump.onJump += SaveDirtPos;

        defaultLocalPos = staticDirtParticle.transform.localPosition;
    }

    void SaveDirtPos()
    {
    }

    void Update()
    {
        MoveParticle();

        // Airborne or flat: the ground effects are hidden and the jump effect is shown; the return
        // keeps the grounded branch below from undoing this.
        if (FlattenOnCollision.playerIsFlat || !playerGroundCheck.Grounded)
        {
            if (staticDirtParticle.gameObject.activeSelf)
            {
                staticDirtParticle.gameObject.SetActive(false);
            }
            dirtWaveParticle.gameObject.SetActive(false);
            jumpDirtParticle.gameObject.SetActive(true);
            return;
        }

        if (!staticDirtParticle.gameObject.activeSelf)
        {
            staticDirtParticle.gameObject.SetActive(true);
        }
        dirtWaveParticle.gameObject.SetActive(true);
        jumpDirtParticle.gameObject.SetActive(false);
    }

    void MoveParticle()
    {
        //if i can walk
        if (!playerJump.Jumping && playerMovement.isMoving)
        {
            //change the particle emission based on my velocity
            float speed = Mathf.Abs(thisRb.velocity.magnitude * 7);
            AdjustMovementParticles(dirtWaveParticle, 2, speed);
            staticDirtParticle.Play();
        }
        else
        {
            // While a kick effect is playing, the wave and static dirt are left as they are.
            if (!playerKickParticle.kicking)
            {
                //if there is no movement stop the particle
                AdjustMovementParticles(dirtWaveParticle, 0, 0);

                staticDirtParticle.Pause();
            }
        }
    }
    void AdjustMovementParticles(ParticleSystem particleSys, float mainSpeed, float emissionSpeed)
    {
        var main = particleSys.main;
        var emit = particleSys.emission;

        // Only the emission rate is written; the emission module writes through to the particle
        // system it came from.
        emit.rateOverTime = emissionSpeed;
    }
}
