/*
 * Counts spheres reaching the goal. When an object whose name contains "Sphere" enters for the
 * first time, it is untethered if attached, a win sound and confetti play, and RespawnManager
 * removes it from the level. onGoalReached is then raised.
 */
using System.Collections.Generic;
using UnityEngine;

public class Goal : MonoBehaviour
{
    public ParticleSystem confettiParticle;
    public List<GameObject> collidedSpheres = new List<GameObject>();
    TetherManager TetherManager;

    [SerializeField] AudioSource winSFX;
    AudioManager audioManager;

    public static System.Action onGoalReached;

    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();

        if (this.TetherManager == null)
        {
            this.TetherManager = FindObjectOfType<TetherManager>().GetComponent<TetherManager>();
        }
    }

    void Update()
    {
        // The confetti object is switched on at each goal and switched off here once its particle
        // system has stopped playing.
        if (confettiParticle.isPlaying == false && confettiParticle.gameObject.activeSelf == true)
        {
            confettiParticle.gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The collidedSpheres list makes each sphere count once, even if it enters the trigger
        // again.
        if (other.gameObject.name.Contains("Sphere") && !collidedSpheres.Contains(other.gameObject))
        {
            if (this.TetherManager.AttachedObject == other.gameObject)
            {
                this.TetherManager.Detatch();
            }
            
            collidedSpheres.Add(other.gameObject);

            audioManager.playAudio(winSFX, AudioManager.SFX.Sphere_Win, (int)SFXMixerChannels.environment);

            confettiParticle.gameObject.SetActive(true);
            RespawnManager.Instance.CleanFromLevel(other.gameObject);

            onGoalReached.Invoke();
        }
    }
}
