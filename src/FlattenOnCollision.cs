/*
 * Squashes the player when the object named "Player" enters this trigger, unless the player is
 * already flat. It fires onFlatten, drops any tethered object and plays a squish. It then replaces
 * everything under the player's "Model" child with a jointless prefab scaled to 0.8 × 0.05 × 0.8.
 * After flattenCooldown, and once the player has left the trigger, the prefab grows back to its
 * own scale. The player then gets an upward impulse of 150, and the jointed prefab replaces it,
 * with that prefab's FixedJoint tied to the player's Rigidbody.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlattenOnCollision : MonoBehaviour
{
    private TetherManager tetherManager;
    
    public GameObject playerJointPrefab;
    public GameObject PlayerJointlessPrefab;
    GameObject currentPrefab;

    GameObject parent;
    Rigidbody playerRb;

    Vector3 collidedScale;
    public float flattenCooldown;
    public Vector3 flattenedSize;
    public float lerpValue;

    /// <summary>
    /// Static, so one flag is shared by every flattening zone; a second zone cannot squash a player
    /// who is already flat.
    /// </summary>
    public static bool playerIsFlat;
    bool inCollider;

    public static System.Action onFlatten;
    [SerializeField] AudioSource squischSFX;
    AudioManager audioManager;

    void Start()
    {
        playerRb = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>();
        parent = playerRb.gameObject.transform.Find("Model").gameObject;
        tetherManager = TetherManager.Instance;
        
        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();
        squischSFX = GameObject.Find("PlayerCollision").GetComponent<AudioSource>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Player")
        {
            inCollider = true;
        }
        if(other.gameObject.name == "Player" && playerIsFlat == false)
        {
            onFlatten.Invoke();
            if (tetherManager.AttachedObject != null)
            {
                tetherManager.Detatch();
            }
            audioManager.playAudio(squischSFX, AudioManager.SFX.Player_Squish, (int)SFXMixerChannels.collision);
            playerIsFlat = true;
            // Every child of "Model" is destroyed so that only the newly instantiated prefab
            // remains as the player's visual.
            foreach (Transform transform in parent.transform)
            {
                GameObject.Destroy(transform.gameObject);
            }
            currentPrefab = GameObject.Instantiate(PlayerJointlessPrefab, parent.transform);
            // The prefab's own scale is recorded before squashing, and LerpSize later grows back
            // to this value.
            collidedScale = currentPrefab.transform.localScale;
            currentPrefab.transform.localScale = new Vector3(0.8f, 0.05f, 0.8f);

            StartCoroutine("ReturnToNormal", currentPrefab);
        }    
    }    

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "Player")
        {
            inCollider = false;
        }
    }

    /// <summary>
    /// If the player is still inside the zone after the cooldown, the stretch waits until the
    /// player has left.
    /// </summary>
    IEnumerator ReturnToNormal(GameObject obj)
    {
        yield return new WaitForSeconds(flattenCooldown);
        while (inCollider)
        {
            yield return null;
        }

        if (inCollider == false)
        {
            StartCoroutine("LerpSize", obj);
            StopCoroutine("ReturnToNormal");
        }
    }

    IEnumerator LerpSize(GameObject obj)
    {
        audioManager.playAudio(squischSFX, AudioManager.SFX.Player_Stretch, (int)SFXMixerChannels.collision);
        float t = 0f;
        while (t < 1)
        {
            t += Time.deltaTime;
            if (t > 1)
            {
                t = 1f;
            }
            obj.transform.localScale = Vector3.Lerp(obj.transform.localScale, collidedScale, lerpValue * Time.deltaTime);

            // Frames are yielded only until t reaches 0.6; after that the loop keeps running
            // without yielding and finishes within the same frame. With a 0.02 s deltaTime, 30
            // frames animate and the last 20 steps happen at once before the scale snaps.
            if(t < 0.6f)
            {
                yield return null;
            }
        }
        obj.transform.localScale = collidedScale;
        // The flag is checked again so that the jointed prefab is rebuilt and the impulse applied
        // only if the player is still flat.
        if(playerIsFlat == true)
        {
            playerRb.AddForce(playerRb.transform.up * 150f, ForceMode.Impulse);
            foreach (Transform transform in parent.transform)
            {
                GameObject.Destroy(transform.gameObject);
            }
            currentPrefab = GameObject.Instantiate(playerJointPrefab, parent.transform);
            // The jointed prefab's third child must carry a FixedJoint; connecting it to the
            // player's Rigidbody ties the model to the physics body.
            currentPrefab.transform.GetChild(2).GetComponent<FixedJoint>().connectedBody = playerRb;

            playerIsFlat = false;
        }        
        StopCoroutine("LerpSize");
    }
}
