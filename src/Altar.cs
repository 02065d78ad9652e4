/*
 * Gives the player a time limit to bring each crystal to the altar. Every frame it checks whether
 * the player is within InteractDistance and carrying a crystal. If so, it takes the crystal, shows
 * one of the inserted-crystal objects, and asks WaveManager for the next wave. WaveManager then
 * calls StartTimer, which starts a countdown from the InsertCrystalTime entry for the next
 * crystal. If the countdown reaches zero, the defeat clip plays and the game ends as a loss.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Altar : MonoBehaviour
{
    /// <summary>
    /// One duration per crystal, indexed by CrystalIndex.
    /// </summary>
    public List<float> InsertCrystalTime = new List<float>();
    /// <summary>
    /// Each insertion activates one of these at random and removes it, so the list shrinks by one
    /// per crystal.
    /// </summary>
    public List<GameObject> InsertedCrystals = new List<GameObject>();
    public float InteractDistance;
    public Image RunesImage;
    private float InsertCrystalTimer;
    private int CrystalIndex;
    private bool IsTimerActive;
    private Player PlayerRef;
    private AudioSource InsertAudioSource;
    public AudioClip DefeatAudio;

    void Start()
    {
        InsertAudioSource = GetComponent<AudioSource>();
        PlayerRef = GameObject.Find("Player").GetComponent<Player>();
    }

    void Update()
    {
        if ((PlayerRef.transform.position - this.transform.position).magnitude <= InteractDistance && PlayerRef.CarriesCrystal())
        {
            InsertCrystal(PlayerRef.DropCrystal());
        }
        if (!IsTimerActive)
        {
            return;
        }
        // The countdown only runs between StartTimer and the next insertion or timeout.
        InsertCrystalTimer -= Time.deltaTime;
        if (InsertCrystalTimer <= 0)
        {
            IsTimerActive = false;
            InsertAudioSource.PlayOneShot(DefeatAudio);
            UIManager.Instance.FinishGame(false);
        }
        // Shows the remaining fraction, e.g. 15 s left of 60 gives 0.25.
        RunesImage.fillAmount = InsertCrystalTimer / InsertCrystalTime[CrystalIndex];
    }

    public void StartTimer()
    {
        InsertCrystalTimer = InsertCrystalTime[CrystalIndex];
        IsTimerActive = true;
    }

    private void InsertCrystal(GameObject crystalToInsert)
    {
        if (InsertedCrystals.Count == 0)
        {
            throw new System.Exception("tried to insert a crystal into a full altar");
        }
        InsertAudioSource.Play();
        // Pauses the countdown during the wave's audio delay until SpawnNextWave calls StartTimer
        // again.
        IsTimerActive = false;
        // Incremented before the next wave starts, so StartTimer reads the next crystal's
        // duration.
        CrystalIndex++;
        RunesImage.fillAmount = 1;
        Destroy(crystalToInsert);
        // The integer Random.Range excludes the upper bound, giving an index from 0 to Count-1.
        GameObject insertedCrystal = InsertedCrystals[Random.Range(0, InsertedCrystals.Count)];
        insertedCrystal.SetActive(true);
        InsertedCrystals.Remove(insertedCrystal);
        WaveManager.Instance.InitSpawnNextWave();
    }
}
