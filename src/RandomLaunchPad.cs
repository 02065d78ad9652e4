/*
 * Launches any rigidbody that collides with the pad using a random upward direction and a random
 * force, then sizes the particle bursts to that force and plays a geyser sound through the
 * AudioManager found at Start.
 */
using UnityEngine;

public class RandomLaunchPad : MonoBehaviour
{
    [SerializeField] float launchDirectionMax = 1.0f;
    [SerializeField] float launchForceMin = 250.0f;
    [SerializeField] float launchForceMax = 666.0f;
    [SerializeField] ParticleSystem yayParticle;
    [SerializeField] AudioSource geysirSFX;

    AudioManager audioManager;

    //Will draw a cyan ray which is the launch direction
    private void OnDrawGizmos()
    {
        // Draws a fresh random ray on each editor redraw; force 250 to 666 times 0.02 gives a
        // length of about 5 to 13.3 times the direction.
        Debug.DrawRay(transform.position, GetRandomDir() * 0.02f * GetRandomForce(), Color.cyan);
    }

    private void Start()
    {
        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        Rigidbody rb = collision.gameObject.GetComponent<Rigidbody>();
        if (rb)
        {
            float launchForce = GetRandomForce();
            rb.AddForce(GetRandomDir() * launchForce, ForceMode.Impulse);
            ManageParticle(yayParticle, launchForce);
            yayParticle.Play();
            audioManager.playAudio(geysirSFX, AudioManager.SFX.Playground_Geysir, 3);
        }
    }

    float GetRandomForce()
    {
        return Random.Range(launchForceMin, launchForceMax);
    }

    Vector3 GetRandomDir()
    {
        // Not normalized: with launchDirectionMax 1 the length runs from 1 to about 1.73, so tilt
        // also adds force.
        return new Vector3(Random.Range(-launchDirectionMax, launchDirectionMax), 1, Random.Range(-launchDirectionMax, launchDirectionMax));
    }

    void ManageParticle (ParticleSystem yayPart, float launchForce)
    {
        var main = yayPart.main;
        var e = yayPart.emission;
        // Force 500 gives start speeds of up to 21 and two bursts of 70 particles, both at time 0.
        main.startSpeed = new ParticleSystem.MinMaxCurve(0.021f, launchForce * 0.042f);
        Debug.Log(main.startSpeed);
        e.SetBurst(0, new ParticleSystem.Burst(0, launchForce * 0.14f));
        e.SetBurst(1, new ParticleSystem.Burst(0, launchForce * 0.14f));
    }
}
