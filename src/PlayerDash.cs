/*
 * Runs the player's dash in the physics step. A Left Shift press, when no cooldown is pending and
 * the player is not flat, raises onDash, starts the particle and sound, and sets Dashing. While
 * dashing, the first step adds a forward velocity change if grounded. DashTimer then counts to
 * DashInterval, after which DashCoolDownInterval must run out before the next dash. ShiftDown lets
 * each press start at most one dash.
 */
using UnityEngine;

public class PlayerDash : MonoBehaviour
{
    public bool Dashing;
    [SerializeField]
    private float MaxDashForce;
    private float CurrentDashForce;
    private float DashTimer;
    [SerializeField]
    private float DashInterval;
    private float DashCoolDownTimer;
    [SerializeField]
    private float DashCoolDownInterval;

    private Rigidbody MyRigidbody;
    private PlayerGroundCheck GroundedCheck;

    private bool ShiftDown;

    [SerializeField]
    private ParticleSystem DashParticle;

    [SerializeField]
    private AudioSource dashSFX;
    AudioManager audioManager;

    public System.Action onDash;

    // Start is called before the first frame update
    void Start()
    {
        MyRigidbody = GetComponent<Rigidbody>();
        GroundedCheck = GetComponent<PlayerGroundCheck>();

        // Needs an AudioManager in the scene, or this throws.
        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();
    }
    void FixedUpdate()
    {
        // Holding Shift through the cooldown does not dash again; the key must be released first.
        if (!Input.GetKey(KeyCode.LeftShift) && ShiftDown)
        {
            ShiftDown = false;
        }

        if (DashCoolDownTimer > 0) //Wenn wir einen Dash-Cooldown haben
        {
            DashCoolDownTimer -= Time.deltaTime; //Wird hier der Timer runtergezählt
            return; //Hier wird abgebrochen
        }

        if (Input.GetKey(KeyCode.LeftShift) && ShiftDown == false && FlattenOnCollision.playerIsFlat == false)
        {
            // onDash needs a subscriber, since invoking a null delegate throws.
            onDash.Invoke();
            Dashing = true;
            ShiftDown = true;
            CurrentDashForce = MaxDashForce;

            DashParticle.Play();

            audioManager.playAudio(dashSFX, AudioManager.SFX.Player_Dash, 0);
        }
        if (Dashing == true)
        {
            if(GroundedCheck.Grounded && DashTimer == 0f)
            {
                // The MaxDashForce velocity change is added once, on the dash's first step, and
                // only on the ground.
                MyRigidbody.AddForce(transform.forward * MaxDashForce, ForceMode.VelocityChange);
            }
            
            // In FixedUpdate, Time.deltaTime is the fixed step, so e.g. DashInterval 0.5 with a
            // 0.02 s step ends the dash after 25 steps.
            DashTimer += Time.deltaTime;
            CurrentDashForce = MaxDashForce * (DashInterval - (DashTimer / DashInterval));
            if (DashTimer >= DashInterval)
            {
                Dashing = false;
                DashTimer = 0f;
                DashCoolDownTimer = DashCoolDownInterval;
            }
        }
    }         
}
