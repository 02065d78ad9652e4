/*
 * Handles the player's jump each physics step. A fresh Space press while not jumping and not flat
 * raises onJump, plays the particle and sound, and adds an upward velocity change of JumpForce.
 * Jumping stays set until the body is grounded and no longer rising. That landing stops the jump
 * sound and allows the next jump. SpaceDown requires releasing Space between jumps, and DontJump
 * sets it so that a held Space is ignored.
 */
using UnityEngine;

public class PlayerJump : MonoBehaviour
{
    PlayerGroundCheck GroundedCheck;
    [SerializeField]
    ParticleSystem JumpParticle;

    public bool Jumping;


    [SerializeField]
    float JumpForce;

    bool SpaceDown;
    Rigidbody MyRigidbody;

    public float jumpParticleSpeed;

    [SerializeField]
    private AudioSource jumpSFX;
    AudioManager audioManager;

    public System.Action onJump;
    private void Start()
    {
        GroundedCheck = GetComponent<PlayerGroundCheck>();
        MyRigidbody = GetComponent<Rigidbody>();
        var jumpParticleMain = JumpParticle.main;
        jumpParticleMain.simulationSpeed = jumpParticleSpeed;

        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();
    }
    void FixedUpdate()
    {
        Jump();
    }

    void Jump()
    {
        if (!Input.GetKey(KeyCode.Space) && SpaceDown)
        {
            SpaceDown = false;
        }

        // Requiring velocity.y <= 0 stops the first rising steps, when the ground check may still
        // hit, from ending the jump.
        if (Jumping == true && MyRigidbody.velocity.y <= 0 && GroundedCheck.Grounded) //Landed
        {
            Jumping = false;
            audioManager.stopAudio(jumpSFX, 0.1f, 0);
        }

        if (Jumping == false && Input.GetKey(KeyCode.Space) && SpaceDown == false && FlattenOnCollision.playerIsFlat == false) //JUMP
        {
            // onJump needs a subscriber, since invoking a null delegate throws.
            onJump.Invoke();
            Jumping = true;
            SpaceDown = true;
            JumpParticle.Play();

            audioManager.playAudio(jumpSFX, AudioManager.SFX.Player_Jump, 0);

            MyRigidbody.AddForce(transform.up * JumpForce, ForceMode.VelocityChange); 
        }
    }

    public void DontJump()
    {
        SpaceDown = true;
    }
}
