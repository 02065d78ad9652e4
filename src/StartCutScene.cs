/*
 * Plays the intro cutscene the first time an object tagged "Player" enters this trigger. It
 * disables player movement, sets the static isCutsceneOn flag, shows the bar and darkness
 * overlays, switches the camera animator, and starts the first wave. After 28 seconds StopCutscene
 * restores movement and destroys the overlays and this object. Any key press reveals the skip
 * prompt; Space then ends the cutscene early and calls WaveManager.Skip, so the wave spawns
 * without waiting for its audio.
 */
using UnityEngine;

public class StartCutScene : MonoBehaviour
{
    public static bool isCutsceneOn;
    public Animator camAim;
    public Collider2D EventCollider;
    public Animator Darkness;
    public Animator FilmbalkenCanvas;
    private bool CutsceneRunning;
    public GameObject SkipImage;
    private bool CanSkip;

    // Start is called before the first frame update
    void Start()
    {
        EventCollider = GetComponent<Collider2D>();
        Darkness.StopPlayback();
    }

    // Update is called once per frame
    void Update()
    {
        if (!CutsceneRunning)
        {
            return;
        }
        // This check comes before the anyKeyDown check below, so the first press only enables
        // skipping and a later Space press skips.
        if (CanSkip && Input.GetKeyDown(KeyCode.Space))
        {
            StopCutscene();
            WaveManager.Instance.Skip();
        }
        if (Input.anyKeyDown)
        {
            CanSkip = true;
            SkipImage.SetActive(true);
        }
    }

    private void OnTriggerEnter2D(Collider2D collison)
    {
        // Stops a second trigger entry from restarting the sequence.
        if (CutsceneRunning)
        {
            return;
        }

        if(collison.tag == "Player")
        {
            CutsceneRunning = true;
            GameManager.PlayerRef.gameObject.GetComponent<PlayerController>().DisableMovement();
            isCutsceneOn = true;
            FilmbalkenCanvas.gameObject.SetActive(true);
            camAim.SetBool("cutscene", true);
            Darkness.gameObject.SetActive(true);
            Darkness.SetBool("DarknessStart", true);
            WaveManager.Instance.InitSpawnNextWave();
            // Invoked by method name, so renaming StopCutscene needs this string changed too.
            Invoke("StopCutscene", 28f);
        }
    }

    void StopCutscene()
    {
        isCutsceneOn = false;
        GameManager.PlayerRef.gameObject.GetComponent<PlayerController>().EnableMovement();
        camAim.SetBool("cutscene", false);
        Destroy(FilmbalkenCanvas.gameObject);
        Destroy(Darkness.gameObject);
        Destroy(this.gameObject);
    }
}
