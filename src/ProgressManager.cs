/*
 * Counts rescued kaktini and removes one progress obstacle each time Goal.onGoalReached fires.
 * Each goal raises the counter text and takes the last obstacle off the list. A coroutine then
 * waits obstacleSinkDelay, plays the rock sound, lowers the obstacle by sinkSpeed per second for
 * sinkDuration seconds and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ProgressManager : MonoBehaviour
{
    [SerializeField]
    private float obstacleSinkDelay;
    public List<GameObject> ProgressObstacles = new List<GameObject>();
    public TMP_Text progressTXT;
    public int MaxKaktiniCount;
    /// <summary>
    /// Starts at 1, so the first goal shows 2/Max.
    /// </summary>
    private int kaktiniCount = 1;
    public float sinkDuration;
    public float sinkSpeed;

    [SerializeField]
    private AudioSource RockSFX;
    AudioManager audioManager;
    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();

        // Both handlers are static-event subscribers, so they are removed again in OnDestroy.
        Goal.onGoalReached += StartDestruction;
        Goal.onGoalReached += UpdateProgressText;
    }

    void OnDestroy()
    {
        Goal.onGoalReached -= StartDestruction;
        Goal.onGoalReached -= UpdateProgressText;
    }

    void UpdateProgressText()
    {
        kaktiniCount++;
        progressTXT.text = kaktiniCount.ToString() + "/" + MaxKaktiniCount.ToString();
    }

    void StartDestruction()
    {
        if(ProgressObstacles.Count > 0)
        {
            GameObject obj = ProgressObstacles[ProgressObstacles.Count - 1];
            // Taken out of the list at once, so a second goal during the sinking picks the next one.
            ProgressObstacles.Remove(obj);
            // Starting by name passes obj as the coroutine's single argument; the string must
            // match the method name.
            StartCoroutine("Destruction", obj);

        }
    }
    IEnumerator Destruction(GameObject currentObstacle)
    { 
        yield return new WaitForSeconds(obstacleSinkDelay);

        // Index 3 searches AudioManager's SFXArrays[3], which must hold a Playground_Rock_Entry
        // entry.
        audioManager.playAudio(RockSFX, AudioManager.SFX.Playground_Rock_Entry, 3);

        float timer = 0f;
        while (timer < sinkDuration)
        {
            timer += Time.deltaTime;
            // The clamp only ends the loop; e.g. sinkDuration 2 with sinkSpeed 1 lowers the
            // obstacle about 2 units.
            if(timer > sinkDuration)
            {
                timer = sinkDuration;
            }
            currentObstacle.transform.position -= new Vector3(0, sinkSpeed, 0) * Time.deltaTime;
            yield return null;
        }
        DestroyObstacle(currentObstacle);
    }

    void DestroyObstacle(GameObject currentObstacle)
    {
        // The obstacle was already removed in StartDestruction, so this finds nothing.
        ProgressObstacles.Remove(currentObstacle);
        Destroy(currentObstacle);
    }
}
