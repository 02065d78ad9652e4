/*
 * Singleton that fades the ambient AudioSource between its starting volume and half of it.
 * FadeQuiet and FadeIn only set the direction. Update then moves the volume at FadeSpeed per
 * second until it crosses the target. WaveManager quiets it during wave audio and restores it
 * afterwards.
 */
using UnityEngine;

public class Ambience : MonoBehaviour
{
    public float FadeSpeed;
    public static Ambience Instance;
    private bool Quiet;
    private bool Fading;
    private float NormalVolume;
    private float Volume;

    private AudioSource AmbientSource;

    private void Awake()
    {
        // The first instance becomes Instance; a later duplicate removes only its own component,
        // not its GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        AmbientSource = GetComponent<AudioSource>();
        // The inspector volume is the full target, and half of it is the quiet target.
        NormalVolume = AmbientSource.volume;
        Volume = NormalVolume;
    }

    // Update is called once per frame
    void Update()
    {
        if (!Fading) { return; }
        if (Quiet) {
            // E.g. NormalVolume 0.8 and FadeSpeed 0.4 reach the 0.4 target after about one second.
            Volume -= Time.deltaTime * FadeSpeed;
            AmbientSource.volume = Volume;
            if (Volume <= NormalVolume / 2) {
                Fading = false;
            }
        }
        else {
            Volume += Time.deltaTime * FadeSpeed;
            AmbientSource.volume = Volume;
            if (Volume >= NormalVolume) {
                Fading = false;
            }
        }
    }

    public void FadeQuiet()
    {
        Fading = true;
        Quiet = true;
    }
    public void FadeIn()
    {
        Fading = true;
        Quiet = false;
    }
}
