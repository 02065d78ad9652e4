/*
 * Reads keyboard, mouse and controller input each frame and drives the player. Movement speed
 * depends on the Player's form and is applied to the rigidbody in FixedUpdate, while sprite
 * facing, walk animation and walk sound follow the input. In solid form, a fire input starts a
 * salve: SalveAmount boids fired SalveRate seconds apart with random spread around one aim, with
 * SalveCooldown before the next. DisableMovement stops input handling and turns a swarm back to
 * solid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerController : MonoBehaviour
{
    public float SolidSpeed = 10;
    public float SwarmSpeed = 20;
    private bool CanMove = true;
    private Player PlayerRef;
    Rigidbody2D PlayerRigidbody;
    Vector2 NewVelocity;
    public Vector2 LastVelocity;
    public float SalveCooldown;
    public int SalveAmount;
    public float SalveRate;
    public float SpreadAngle;
    float SalveTimer;
    float SalveRateTimer;
    int SalveAmountCounter;

    bool ShootingSalve;
    Vector2 SalveDirection;

    bool IsWalking;
    [SerializeField]
    public GameObject PlayerBonesSprites;
    public Animator animations;
    [HideInInspector]
    public bool isFacingLeft;

    AudioSource AudioSource;
    public List<AudioClip> FlapSounds;


    // Start is called before the first frame update
    void Start()
    {
        AudioSource = GetComponent<AudioSource>();
        PlayerRigidbody = GetComponent<Rigidbody2D>();
        PlayerRef = GetComponent<Player>();

        // Facing left is taken as a positive x scale on the bone sprites; Flip negates that scale
        // to keep the flag and the sprites in step.
        isFacingLeft = Mathf.Sign(PlayerBonesSprites.transform.localScale.x) == 1;

    }

    // face left to face right
    protected virtual void Flip(){
        isFacingLeft = !isFacingLeft;
        Vector2 theScale = PlayerBonesSprites.transform.localScale;
        theScale.x *= -1;
        PlayerBonesSprites.transform.localScale = theScale;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape)){

            Application.Quit();
        }


        if (CanMove)
        {
            // Diagonal input has a length of about 1.41, so it is normalized before being scaled
            // by speed.
            NewVelocity = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

            //------------ Idle and Walk Animations ------------
            if (NewVelocity.magnitude > 0.1f)
            {
                LastVelocity = NewVelocity;
                NewVelocity = NewVelocity.normalized;

                // Speed stays 0 in SOLIDIFYING form, so the player stands still while the boids
                // gather.
                float speed = 0;
                if (PlayerRef.Form.Equals(PlayerForm.SOLID))
                {
                    speed = SolidSpeed;
                    animations.SetBool("Walking", true);
                }
                if (PlayerRef.Form.Equals(PlayerForm.SWARM))
                {
                    speed = SwarmSpeed;
                }

                NewVelocity *= speed;
            }

            // Flip the character according to x
            if (Time.timeScale > 0){



                if(NewVelocity.x > 0 && isFacingLeft){
                    Flip();
                }else if(NewVelocity.x < 0 && !isFacingLeft){
                    Flip();
                }
                else if(NewVelocity.magnitude < 0.1f){
                    animations.SetBool("Walking", false);
                }
            }


            if (Input.GetButtonDown("SwitchForm"))
            {
                PlayerRef.SwitchForm();
                IsWalking = false;
            }


            // SalveTimer counts down the cooldown set when a salve starts; mouse and controller
            // fire share it.
            if (SalveTimer > 0)
            {
                SalveTimer -= Time.deltaTime;
            }

            if (Input.GetButton("MouseFire") && SalveTimer <= 0 && PlayerRef.Form.Equals(PlayerForm.SOLID))
            {
                SalveTimer = SalveCooldown;
                // Mouse aim is the world point under the cursor minus the player's position,
                // passed on without normalizing.
                StartSalve(Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position);
            }

            if (Input.GetAxis("ControllerFire") > 0 && SalveTimer <= 0 && PlayerRef.Form.Equals(PlayerForm.SOLID))
            {
                SalveTimer = SalveCooldown;
                // With the stick centered the direction stays zero, since Normalize leaves a zero
                // vector as it is.
                Vector2 shootDirection = new Vector2(Input.GetAxis("RightStickHorizontal"), Input.GetAxis("RightStickVertical"));
                shootDirection.Normalize();
                StartSalve(shootDirection);
            }
        }

        if (PlayerRef.Form.Equals(PlayerForm.SOLID))
        {
            WalkSound();
        }


        if (ShootingSalve)
        {
            SalveRateTimer += Time.deltaTime;
            if (SalveRate <= 0)
            {
                throw new System.Exception("SalveRate must be more than 0");
            }
            // A long frame can fire several boids, up to SalveAmount, and the leftover time carries
            // over. With rate 0.05, a 0.12 s frame fires two and keeps 0.02.
            while (SalveRateTimer >= SalveRate && SalveAmountCounter < SalveAmount)
            {
                SalveRateTimer -= SalveRate;

                // Each boid gets its own random rotation about z within plus or minus
                // SpreadAngle/2 degrees; with SpreadAngle 30, that is up to 15 degrees either
                // side.
                Vector2 direction = Quaternion.Euler(0, 0, Random.Range(-SpreadAngle/2, SpreadAngle/2)) * SalveDirection;



                PlayRandomFlapSound();
                PlayerRef.ShootBoid(direction);
                SalveAmountCounter++;
            }

            if(SalveAmountCounter >= SalveAmount){
                ShootingSalve = false;
            }


        }
    }

    private void PlayRandomFlapSound()
    {
        // FlapSounds must not be empty, because Random.Range(0, 0) returns 0 and indexing would
        // then fail.
        AudioSource.PlayOneShot(FlapSounds[Random.Range(0, FlapSounds.Count)]);
    }

    private void WalkSound(){
        // IsWalking makes the walk loop start once when movement begins and stop once when it
        // ends, instead of restarting the clip every frame.
        if(!IsWalking && NewVelocity.magnitude > 0.1f){
            IsWalking = true;
            PlayerSounds.Instance.PlayWalkSound();
        }else if (IsWalking && NewVelocity.magnitude < 0.1f){
            IsWalking = false;
            PlayerSounds.Instance.StopWalkSound();
        }
    }

    void StartSalve(Vector2 direction)
    {
        ShootingSalve = true;
        SalveDirection = direction;
        // Resetting the timer makes the first boid leave one SalveRate after the salve starts
        // rather than at once.
        SalveRateTimer = 0f;
        SalveAmountCounter = 0;
    }

    void FixedUpdate()
    {
        // Velocity read in Update is applied here; once movement is disabled, this no longer
        // writes it, leaving the zero set in DisableMovement.
        if (CanMove)
            PlayerRigidbody.velocity = NewVelocity;
    }

    public void DisableMovement(){
        CanMove = false;
        PlayerRigidbody.velocity = Vector2.zero;

        // Switching a swarm puts it into SOLIDIFYING until its boids gather.
        if(PlayerRef.Form == PlayerForm.SWARM){
            PlayerRef.SwitchForm();
        }

        PlayerSounds.Instance.StopWalkSound();
    }

    public void EnableMovement(){
        CanMove = true;
    }
}
