/*
 * Schedules the delayed destruction of the pieces reported by DestructibleObj.onDestruct and,
 * optionally, the reactivation of the original object. toDestroy sets a deadline for each piece
 * (now + duration + a random 0–1 s) and one for the original (now + duration + 1 s). Update calls
 * Destroy every frame, which destroys pieces past their deadline and reactivates originals past
 * theirs. Subscribing in Start and unsubscribing in OnDestroy keeps the static event from calling
 * a destroyed instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroyOverTime : MonoBehaviour
{
    public float duration;

    Dictionary<GameObject, float> cubesOverTime = new Dictionary<GameObject, float>();
    Dictionary<GameObject, float> originalObjects = new Dictionary<GameObject, float>();

    List<GameObject> cubeKeys = new List<GameObject>();
    List<GameObject> objKeys = new List<GameObject>();
    void Start()
    {
        DestructibleObj.onDestruct += toDestroy;
    }

    void OnDestroy()
    {
        DestructibleObj.onDestruct -= toDestroy;
    }

    // Update is called once per frame
    void Update()
    {
        Destroy();
    }

    void toDestroy(List<GameObject> destructableCubes, GameObject originalObject , bool respawnOnDestruct, bool destroyObject)
    {
        foreach (GameObject obj in destructableCubes)
        {
            // A piece that is reported twice keeps its first deadline.
            if (!cubesOverTime.ContainsKey(obj))
            {
                // e.g. with duration 2 at time 10, a piece's deadline falls between 12 and 13, so
                // the pieces vanish one by one.
                float randomDecay = Random.Range(0, 1f);
                cubesOverTime.Add(obj, Time.time + randomDecay + duration);
            }
        }
        if (respawnOnDestruct)
        {
            if (!originalObjects.ContainsKey(originalObject))
            {
                originalObjects.Add(originalObject, Time.time + duration + 1);
            }
        }
        else if (destroyObject)
        {
            Destroy(originalObject);
        }
    }

    void Destroy()
    {
        foreach (KeyValuePair<GameObject, float> obj in cubesOverTime)
        {
            if (obj.Value < Time.time)
            {
                if (!cubeKeys.Contains(obj.Key))
                {
                    cubeKeys.Add(obj.Key);
                    Destroy(obj.Key);
                }
            }
        }

        // A destroyed object only compares equal to null after the frame ends, so entries leave
        // the dictionary a frame later; this is done outside the first loop because a Dictionary
        // cannot change while it is enumerated.
        foreach (GameObject key in cubeKeys)
        {
            if(key == null)
            {
                cubesOverTime.Remove(key);
            }
        }

        foreach (KeyValuePair<GameObject, float> obj in originalObjects)
        {
            if (obj.Value < Time.time)
            {
                obj.Key.SetActive(true);
                // The original must carry a BoxCollider, otherwise this throws.
                obj.Key.GetComponent<BoxCollider>().isTrigger = true;
                if (!objKeys.Contains(obj.Key))
                {
                    objKeys.Add(obj.Key);
                }
            }
        }

        // Originals are dropped once they are active again, so each one is reactivated a single
        // time.
        foreach(GameObject key in objKeys)
        {
            if(key.activeSelf == true)
            {
                originalObjects.Remove(key);
            }
        }
    }

}
