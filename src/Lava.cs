/*
 * Burns objects on BurnableLayers that touch the lava and respawns them through RespawnManager
 * once their timer runs out. Each burning object gets a smoke particle for lavaInterval seconds.
 * Leaving the lava does not reset the timer fully: the remaining burn time becomes a cool-off
 * period, and coming back during it shortens the new burn time. Collision callbacks and
 * FixedUpdate only queue removals in the remove lists, and the Clear methods apply them
 * afterwards, so the dictionaries are never changed while being iterated.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lava : MonoBehaviour
{
    [SerializeField] LayerMask BurnableLayers;
    private TetherManager tetherManager;

    /// <summary>
    /// Each dictionary maps an object to the Time.time at which its timer expires.
    /// </summary>
    Dictionary<GameObject, float> objectsInLava = new Dictionary<GameObject, float>();
    List<GameObject> removeFromLava = new List<GameObject>();

    Dictionary<GameObject, float> coolOffObjects = new Dictionary<GameObject, float>();
    List<GameObject> removeFromCoolOff = new List<GameObject>();

    Dictionary<GameObject, float> burnParticles = new Dictionary<GameObject, float>();
    List<GameObject> removeParticle = new List<GameObject>();

    public float lavaInterval;

    public GameObject rauchParticlePrefab;

    [SerializeField] AudioSource burnSFX;
    AudioManager audioManager;

    void Start()
    {
        tetherManager = TetherManager.Instance;

        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();
    }

    void OnCollisionEnter(Collision collision)
    {
        EnterLava(collision.gameObject);
    }
    void OnCollisionStay(Collision collision)
    {
        // Any object staying in contact checks the timers of all burning objects, not only its
        // own.
        StayInLava();
        ClearObjectsInLavaDict();
        ClearParticles();
    }
    void FixedUpdate()
    {
        CoolOff();

        ClearObjectsInLavaDict();
        ClearObjectsInCoolOffDict();
        ClearParticles();
    }

    void OnCollisionExit(Collision collision)
    {
        ExitLava(collision.gameObject);
    }

    void EnterLava(GameObject collision)
    {
        Debug.Log("Entering Lava: " + collision.name);

        // Turns the layer index into a single bit so it can be tested against the mask.
        int collidedObjLayer = 1 << collision.gameObject.layer;
        if ((BurnableLayers.value & collidedObjLayer) > 0)
        {
            if (!burnSFX.isPlaying)
            {
                audioManager.playAudio(burnSFX, AudioManager.SFX.Player_Burning, (int)SFXMixerChannels.collision);
            }
            GameObject flammingParticle = Instantiate(rauchParticlePrefab, collision.transform.position, Quaternion.identity);
            flammingParticle.name = "RauchParticle";
            flammingParticle.transform.parent = collision.transform;
            // The smoke particle is parented to the object so it follows it, and it is destroyed
            // once lavaInterval passes.
            burnParticles.Add(flammingParticle, Time.time + lavaInterval);

            if (coolOffObjects.ContainsKey(collision))
            {
                // An object coming back while cooling off burns for half its remaining cool-off:
                // if cool-off ends at 7 and it returns at 3, it respawns at 3 + 2 = 5.
                float coolOffTimer = (coolOffObjects[collision] - Time.time) * 0.5f;
                objectsInLava.Add(collision.gameObject, Time.time + coolOffTimer);
                coolOffObjects.Remove(collision);
            }
            else
            {
                // A fresh entry by the player, or by the tethered object, breaks the tether first.
                if (collision.name == "Player" || collision == tetherManager.AttachedObject)
                {
                    tetherManager.Detatch();
                }

                objectsInLava.Add(collision.gameObject, Time.time + lavaInterval);
            }
        }
    }

    void StayInLava()
    {
        foreach (KeyValuePair<GameObject, float> obj in objectsInLava)
        {
            // An expired object is respawned here, but it stays in objectsInLava until the Clear
            // step removes it.
            if (obj.Value < Time.time)
            {
                removeFromLava.Add(obj.Key);
                RespawnManager.Instance.Respawn(obj.Key);

                Debug.Log("Timer ended in Lava: " + obj.Key.name);
            }
        }
        foreach (KeyValuePair<GameObject, float> obj in burnParticles)
        {
            if (obj.Value < Time.time)
            {
                removeParticle.Add(obj.Key);
            }
        }
    }

    void ExitLava(GameObject collision)
    {
        Debug.Log("Exiting Lava: " + collision.name);

        if (objectsInLava.ContainsKey(collision))
        {
            removeFromLava.Add(collision);

            // Remaining burn time is doubled into the cool-off: with lavaInterval 4, entering at 0
            // and leaving at 1 leaves 3, so cool-off ends at 1 + 6 = 7.
            float remainingTimer = objectsInLava[collision] - Time.time;
            coolOffObjects.Add(collision, Time.time + (2.0f * remainingTimer));
        }

        // The burn sound stops whenever any object leaves, burnable or not.
        burnSFX.Stop();
        
        Transform flammingParticle = collision.transform.Find("RauchParticle");
        if (flammingParticle == null)
        {
            return;
        }

        burnParticles.Remove(flammingParticle.gameObject);
        Destroy(flammingParticle.gameObject);
    }

    void CoolOff()
    {
        foreach (KeyValuePair<GameObject, float> obj in coolOffObjects)
        {
            // Once cool-off ends, the object is dropped, and its next entry burns for the full
            // lavaInterval.
            if (obj.Value < Time.time)
            {
                removeFromCoolOff.Add(obj.Key);
            }
        }
    }

    void ClearObjectsInLavaDict()
    {
        foreach (GameObject obj in removeFromLava)
        {
            objectsInLava.Remove(obj);
        }
        removeFromLava.Clear();
    }

    void ClearObjectsInCoolOffDict()
    {
        foreach (GameObject obj in removeFromCoolOff)
        {
            coolOffObjects.Remove(obj);
        }
        removeFromCoolOff.Clear();
    }

    void ClearParticles()
    {
        foreach (GameObject obj in removeParticle)
        {
            burnParticles.Remove(obj);
            Destroy(obj);
        }
        removeParticle.Clear();
    }
}
