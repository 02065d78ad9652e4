/*
 * Plays this sphere's voice clips through AudioManager on a single AudioSource. It covers tether
 * and untether on tether changes, timed idle or speed clips, reactions to the player's kick hits
 * and misses, and impacts with the player. Start finds the player and the managers and subscribes
 * to their events, and OnDestroy removes those subscriptions. Apart from the tether sounds, a clip
 * plays only when the source is silent, so clips do not cut each other off.
 */
using UnityEngine;

public class SphereSFXManager : MonoBehaviour
{
    GameObject Player;
    PlayerKnockback playerKnockback;
    PlayerKick playerKick;
    Rigidbody thisRb;

    [SerializeField]
    AudioSource SphereSFX;
    
    AudioManager audioManager;

    public TetherManager tetherManager;
    public float speedSFXinterval;
    float timer;

    public bool tethered = false;
    void Start()
    {
        //getting reference and subscribing to all script events
        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();
        thisRb = GetComponent<Rigidbody>();
        Player = GameObject.FindGameObjectWithTag("Player");
        playerKnockback = Player.GetComponent<PlayerKnockback>();
        playerKick = Player.GetComponent<PlayerKick>();
        playerKick.onKickHit += PlayKickHit;
        playerKick.onKick += PlayKickMiss;

        tetherManager = FindObjectOfType<TetherManager>().GetComponent<TetherManager>();
        // Every sphere receives every tether change; TetherSFX acts only on a change to its own.
        tetherManager.onTetherChange += TetherSFX;
    }

    void Update()
    {
        RandomSpeedSFX();
    }

    void TetherSFX()
    {
        // tethered records whether this sphere was attached at the last change. If it still
        // matches, this event concerned another sphere.
        if (tethered == (tetherManager.AttachedObject == gameObject))
        {
            return;
        }
        if (tethered == false) // not tethered yet, play tether sfx
        {
            audioManager.playAudio(SphereSFX, AudioManager.SFX.Kaktini_Tether_1, 1);
        }
        else if (tethered == true) // already tethered, play untether sfx
        {
            audioManager.playAudio(SphereSFX, AudioManager.SFX.Kaktini_UnTether_1, 1);
        }
        tethered = !tethered;
    }

    void RandomSpeedSFX()
    {
        timer += Time.deltaTime;

        // With int arguments the value is a whole number from 0 to 99. That gives about a
        // one-in-two chance per frame once the interval has passed, so the clip starts on a random
        // frame after the interval.
        float randonInt = Random.Range(0, 100);
        if (timer > speedSFXinterval && randonInt % 2 == 0)
        {
            timer = 0;
            
            // A speed of exactly 5 matches neither branch, so nothing plays.
            if(thisRb.velocity.magnitude < 5)
            {
                // The int upper bound is exclusive, so this picks one of five consecutive SFX
                // entries starting at the first sneeze. It depends on those entries being adjacent
                // in the enum.
                AudioManager.SFX SpeedSFX = (AudioManager.SFX)Random.Range((int)AudioManager.SFX.Kaktini_Idle_Sneeze_1, (int)AudioManager.SFX.Kaktini_Idle_Sneeze_1 + 5);
                if (!SphereSFX.isPlaying)
                {
                    audioManager.playAudio(SphereSFX, SpeedSFX, 1);
                }
            }
            if (thisRb.velocity.magnitude > 5)
            {
                // Picks one of seven consecutive fast-speed entries.
                AudioManager.SFX SpeedSFX = (AudioManager.SFX)Random.Range((int)AudioManager.SFX.Kaktini_FastSpeed_1, (int)AudioManager.SFX.Kaktini_FastSpeed_1 + 7);

                if (!SphereSFX.isPlaying)
                {
                    audioManager.playAudio(SphereSFX, SpeedSFX, 1);
                }
            }
        }
    }

    void PlayKickHit(float kickForce)
    {
        AudioManager.SFX KickSFX; 
        // A kick force above 500 picks one of three kicked clips. A weaker kick picks one of three
        // complaint clips.
        if (kickForce > 500)
        {
            KickSFX = (AudioManager.SFX)Random.Range((int)AudioManager.SFX.Kaktini_OnKick_1, (int)AudioManager.SFX.Kaktini_OnKick_1 + 3);
        }
        else
        {
            KickSFX = (AudioManager.SFX)Random.Range((int)AudioManager.SFX.Kaktini_Complain_1, (int)AudioManager.SFX.Kaktini_Complain_1 + 3);
        }


        if (!SphereSFX.isPlaying)
        {
            audioManager.playAudio(SphereSFX, KickSFX, 1);
        }


    }
    void PlayKickMiss(float KickSphereRadius, LayerMask SphereLayer)
    {
        // Counts colliders on SphereLayer within 1.5 times the kick radius of a point 0.7 units
        // ahead of this sphere. Any hit plays one of three laugh clips.
        int overlapAmount = Physics.OverlapSphere(transform.position + (transform.forward * 0.7f), KickSphereRadius * 1.5f, SphereLayer).Length;

        if (overlapAmount != 0)
        {
            AudioManager.SFX KickSFX = (AudioManager.SFX)Random.Range((int)AudioManager.SFX.Kaktini_Laugh_1, (int)AudioManager.SFX.Kaktini_Laugh_1 + 3);
            if (!SphereSFX.isPlaying)
            {
                audioManager.playAudio(SphereSFX, KickSFX, 1);
            }
        }      
    }
    
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject == Player)
        {
            // Only impacts at least as fast as the player's knockback threshold make a sound.
            if (thisRb.velocity.magnitude >= playerKnockback.minImpactVelocity)
            {
                AudioManager.SFX KnockbackSFX = (AudioManager.SFX)Random.Range((int)AudioManager.SFX.Kaktini_Collision_1, (int)AudioManager.SFX.Kaktini_Collision_1 + 4);
                if (!SphereSFX.isPlaying)
                {
                    audioManager.playAudio(SphereSFX, KnockbackSFX, 1);
                }
            }
        }
    }

    private void OnDestroy()
    {
        // The unsubscriptions keep the player's and tether manager's events from calling back into
        // a destroyed sphere.
        playerKick.onKickHit -= PlayKickHit;
        playerKick.onKick -= PlayKickMiss;

        tetherManager.onTetherChange -= TetherSFX;
    }


}
