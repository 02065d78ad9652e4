/*
 * Plays player voice lines on one AudioSource in response to kicks, dashes, jumps, flattening,
 * respawns, goals and collisions on chosen layers. It also plays them at random while
 * TornadoPull.isRotating and the player moves fast. Most triggers pass a random gate first, and
 * none starts a line while another is playing. Each line is a random AudioManager.SFX value taken
 * from a numeric range per event.
 */
using TMPro;
using UnityEngine;

public class PlayerVoiceManager : MonoBehaviour
{
    PlayerKick playerKick;
    PlayerDash playerDash;
    PlayerJump playerJump;
    Rigidbody thisRb;

    [SerializeField] AudioSource VoiceSFX;
    AudioManager audioManager;

    float interval = 5f;
    public float speedSFXinterval;
    float speedTimer;
    float timer;
    public bool tethered;
    public LayerMask collisionSoundLayers;

    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();
        
        thisRb = GetComponent<Rigidbody>();
        playerKick = GetComponent<PlayerKick>();
        playerDash = GetComponent<PlayerDash>();
        playerJump = GetComponent<PlayerJump>();

        playerKick.onKickHit += PlayKickHit;
        playerDash.onDash += RandomSFX;
        playerJump.onJump += RandomSFX;
        FlattenOnCollision.onFlatten += PlayRandomCollisionSFX;

        RespawnManager.Instance.RespawnEvent.AddListener(PlayRespawnVoice);
        Goal.onGoalReached += PlaySuccessVoice;
    }

    void OnDestroy()
    {
        FlattenOnCollision.onFlatten -= PlayRandomCollisionSFX;
        Goal.onGoalReached -= PlaySuccessVoice;
    }

    void Update()
    {
        RandomLevelSFX();
        timer += Time.deltaTime;
    }

    private void RandomLevelSFX()
    {
        speedTimer += Time.deltaTime;
        // Random.Range with int arguments excludes 100, so r is a whole number from 0 to 99 and
        // even about half the time, each frame.
        float r = UnityEngine.Random.Range(0, 100);
        if (TornadoPull.isRotating && r % 2 == 0)
        {
            speedTimer = 0f;
            if (thisRb.velocity.magnitude > 2f && !VoiceSFX.isPlaying)
            {
                audioManager.playAudio(VoiceSFX, RandomSFX(56f, 69f), (int)SFXMixerChannels.voice);
            }
        }
    }

    private void RandomSFX()
    {
        // Dash and jump voices pass half the time, and only if 5 seconds have passed since the
        // last one, using timer, which Update advances.
        if (UnityEngine.Random.Range(0, 200) % 2 == 0)
        {
            return;
        }
        if (!VoiceSFX.isPlaying & timer > interval)
        {
            audioManager.playAudio(VoiceSFX, RandomSFX(56f, 69f), (int)SFXMixerChannels.voice);
            timer = 0f;
        }
    }

    private void PlayKickHit(float kickForce)
    {
        if (UnityEngine.Random.Range(0, 100) % 2 == 0)
        {
            return;
        }
        if (!VoiceSFX.isPlaying)
        {
            audioManager.playAudio(VoiceSFX, RandomSFX(65f, 68f), (int)SFXMixerChannels.voice);
        }
    }

    private void PlayRespawnVoice()
    {
        if (!VoiceSFX.isPlaying)
        {
            audioManager.playAudio(VoiceSFX, RandomSFX(62f, 64f), (int)SFXMixerChannels.voice);
        }
    }

    private void PlaySuccessVoice()
    {
        if (!VoiceSFX.isPlaying)
        {
            audioManager.playAudio(VoiceSFX, RandomSFX(68f, 71f), (int)SFXMixerChannels.voice);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Shifts a bit to the collided object's layer to test it against collisionSoundLayers.
        int collidedObjLayer = 1 << collision.gameObject.layer;
        if ((collisionSoundLayers.value & collidedObjLayer) > 0)
        {
            PlayRandomCollisionSFX();
        }
    }

    private void PlayRandomCollisionSFX()
    {
        if (UnityEngine.Random.Range(0, 100) % 2 == 0)
        {
            return;
        }
        if (!VoiceSFX.isPlaying)
        {
            audioManager.playAudio(VoiceSFX, RandomSFX(50f, 56f), (int)SFXMixerChannels.voice);
        }
    }

    private AudioManager.SFX RandomSFX(float min, float max)
    {
        // The float is cast toward zero, so the range 56–69 yields enum values 56 to 68, plus 69
        // only if the roll hits the maximum exactly.
        return (AudioManager.SFX)UnityEngine.Random.Range(min, max);
    }


}
