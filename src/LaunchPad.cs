/*
 * Launches any Rigidbody that touches the pad with an impulse of launchDirection × launchForce. It
 * plays a particle burst scaled to that force, plus a geyser sound.
 */
using UnityEngine;

public class LaunchPad : MonoBehaviour
{
    [SerializeField]
    private Vector3 launchDirection;
    [SerializeField] 
    private float launchForce;
    [SerializeField] 
    private ParticleSystem yayParticle;

    [SerializeField] AudioSource geysirSFX;
    AudioManager audioManager;

    void OnDrawGizmos()
    {
        // The editor ray is the launch vector scaled by 0.02, so a force of 50 draws a ray of
        // launchDirection's length.
        Debug.DrawRay(transform.position, launchDirection * 0.02f * launchForce, Color.magenta);
    }

    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();
    }
    
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.GetComponent<Rigidbody>())
        {
            collision.gameObject.GetComponent<Rigidbody>().AddForce(launchDirection * launchForce, ForceMode.Impulse);
            ManageParticle(yayParticle);

            yayParticle.Play();
            audioManager.playAudio(geysirSFX, AudioManager.SFX.Playground_Geysir, (int)SFXMixerChannels.environment);

        }
    }

    void ManageParticle(ParticleSystem yayPart)
    {
        var main = yayPart.main;
        var emission = yayPart.emission;

        // Particle speed and burst size grow with launchForce: at 50, start speed ranges from
        // 0.021 to 2.1 and each burst emits 7 particles.
        main.startSpeed = new ParticleSystem.MinMaxCurve(0.021f, launchForce * 0.042f);
        Debug.Log(main.startSpeed);

        // Overwrites burst entries 0 and 1, so the particle system needs at least two bursts set
        // up.
        emission.SetBurst(0, new ParticleSystem.Burst(0.0f, launchForce * 0.14f));
        emission.SetBurst(1, new ParticleSystem.Burst(0.0f, launchForce * 0.14f));
    }
}
