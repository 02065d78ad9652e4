/*
 * A singleton that plays the player's form sounds on two audio sources. SwitchAudioSource plays
 * one-shot switch effects, and FormAudioSource loops either the walk or the swarm clip, so
 * starting one loop stops the other. A second instance removes only its own component.
 */
using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
    public AudioClip SplitSound;
    public AudioClip SolidifySound;
    public AudioClip WalkSound;
    public AudioClip SwarmSound;

    public AudioSource SwitchAudioSource;
    public AudioSource FormAudioSource;

    private bool IsWalkSoundPlaying;

    public static PlayerSounds Instance;

    private void Awake() {
        if(Instance == null){
            Instance = this;
        } else{
            Destroy(this);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // SwitchAudioSource is replaced by this object's own AudioSource, overriding any assigned
        // value.
        SwitchAudioSource = GetComponent<AudioSource>();
        FormAudioSource.loop = true;
    }

    public void PlayDamageSound(){

    }

    public void PlaySplitSound(){
        SwitchAudioSource.PlayOneShot(SplitSound);
        PlaySwarmIdleSound();
    }

    public void PlaySolidifySound(){
        SwitchAudioSource.PlayOneShot(SolidifySound);
        FormAudioSource.Stop();
    }

    public void PlayWalkSound(){
        FormAudioSource.Stop();
        FormAudioSource.clip = WalkSound;
        FormAudioSource.Play();
    }

    public void StopWalkSound(){
        FormAudioSource.Stop();
    }

    public void PlaySwarmIdleSound(){
        FormAudioSource.Stop();
        FormAudioSource.clip = SwarmSound;
        FormAudioSource.Play();
    }
}
