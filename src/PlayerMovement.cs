/*
 * Moves and turns the player's Rigidbody from the horizontal and vertical input axes on each
 * physics step. FixedUpdate runs HandleInput, ChangeLookRotation and Move in that order, unless
 * the tornado is rotating the player or a respawn is in progress. HandleInput fills isMoving and
 * LookVector, which the other two read. Move either accelerates toward MaxVelocity or brakes with
 * Drag. While airborne it also adds extra downward force, and forces are scaled by the tethered
 * and ungrounded factors.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    #region varibles
    TetherManager Tether;
    PlayerGroundCheck GroundCheck;

    [SerializeField] float AccelerationFactor;
    [SerializeField] float DeaccelerationFactor;
    [SerializeField] float TetheredMoveForceFactor;
    [SerializeField] float UngroundedMoveForceFactor;
    [SerializeField] float ExtraGravityForce;
    public bool isMoving;
    [SerializeField] float MaxVelocity;

    Camera MyCamera;
    Rigidbody MyRigidbody;
    Vector3 LookVector;
    Vector3 GroundTilt;


    //sfx
    [SerializeField] private AudioSource moveSFX;
    [SerializeField] private AudioSource tetherSFX;
    private AudioManager audioManager;
    #endregion

    #region setup
    void Start()
    {
        Tether = TetherManager.Instance;
        GroundCheck = GetComponent<PlayerGroundCheck>();
        MyRigidbody = GetComponent<Rigidbody>();
        MyCamera = Camera.main;

        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();
    }
    #endregion

    private void FixedUpdate()
    {
        if (!TornadoPull.isRotating && !RespawnManager.Instance.respawning)
        {
            HandleInput(); ChangeLookRotation(); Move();
        }
    }

    void ChangeLookRotation()
    {
        if (LookVector.magnitude > 0f)
        {
            // Slerps 30% of the way on each physics step, with GroundTilt as up so the player
            // leans with the slope.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(LookVector, GroundTilt), 0.3f);
        }
    }

    void Move()
    {
        if (isMoving)
        {
            Accelerate();

            //SFX
            if (!moveSFX.isPlaying && GroundCheck.Grounded)
            {
                audioManager.playAudio.Invoke(moveSFX, AudioManager.SFX.Player_Move, 0);
            }
        }
        else
        {
            Drag();
            audioManager.stopAudio.Invoke(moveSFX, 0.05f, 0f);
        }

        if (!GroundCheck.Grounded)
        {
            ApplyExtraGravity();
            audioManager.stopAudio.Invoke(moveSFX, 0.05f, 0f);
        }
    }

    void HandleInput()
    {
        // The average of world up and the ground normal, so on a slope the player tilts halfway
        // toward the surface.
        GroundTilt = (Vector3.up + GroundCheck.GroundNormal).normalized;

        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        if ((x != 0) || (z != 0))
        {
            isMoving = true;
        }
        else
        {
            isMoving = false;
        }

        Vector3 forward = MyCamera.transform.right;
        forward = forward.normalized;

        // Rotates the camera's right vector 90 degrees in the horizontal plane: (1,0,0) gives
        // (0,0,1), the camera's flat forward, which is used for vertical input.
        Vector3 right = new Vector3(-forward.z, 0f, forward.x);

        Vector3 desiredLookVector = (x * forward) + (z * right);

        // Removing the component along GroundTilt keeps the move direction in the tilted ground
        // plane before it is normalized.
        LookVector = desiredLookVector - (Vector3.Dot(GroundTilt, desiredLookVector) * GroundTilt);

        LookVector = LookVector.normalized;
    }

    void Accelerate()
    {
        float MaxVelocityThisFrame = MaxVelocity;
        Vector3 FlatVelocity = new Vector3(MyRigidbody.velocity.x, 0, MyRigidbody.velocity.z);

        float NeededVelocityChangeThisFrame = MaxVelocityThisFrame - FlatVelocity.magnitude;
        if (NeededVelocityChangeThisFrame <= 0f)
        {
            Drag();
            return;
        }

        // This is 0.2 at a standstill and rises toward 1.2 near MaxVelocity; with MaxVelocity 10
        // and flat speed 4, 6 is needed and the factor is 0.6 before AccelerationFactor.
        float AlignmentFactor = 1.2f - (NeededVelocityChangeThisFrame / MaxVelocityThisFrame);
        AlignmentFactor *= AccelerationFactor;

        // This is the force that would close the whole gap in one physics step: mass 1, a gap of 6
        // and a 0.02 s step give 300.
        float DeltaVelocity = (NeededVelocityChangeThisFrame) / Time.fixedDeltaTime;
        float DeltaForceAmount = MyRigidbody.mass * DeltaVelocity;

        if (Tether.IsAttached)
        {
            DeltaForceAmount *= TetheredMoveForceFactor;
        }

        if (!GroundCheck.Grounded)
        {
            DeltaForceAmount *= UngroundedMoveForceFactor;
        }

        MyRigidbody.AddForce(LookVector * DeltaForceAmount * AlignmentFactor, ForceMode.Force);
    }

    void Drag()
    {
        // This is the force that would cancel all horizontal velocity in one step, later scaled by
        // DeaccelerationFactor; vertical motion is left untouched.
        Vector3 VelocityChange = -new Vector3(MyRigidbody.velocity.x, 0, MyRigidbody.velocity.z) / Time.fixedDeltaTime;
        Vector3 ForceDirection = MyRigidbody.mass * VelocityChange;

        if (!GroundCheck.Grounded)
        {
            ForceDirection *= UngroundedMoveForceFactor;
        }

        MyRigidbody.AddForce(ForceDirection * DeaccelerationFactor, ForceMode.Force);
    }

    void ApplyExtraGravity()
    {
        MyRigidbody.AddForce(-Vector3.up * ExtraGravityForce, ForceMode.Force);
    }
}
