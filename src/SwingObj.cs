/*
 * Keeps a hinged child swinging: Start hinges the first child to this object and gives it a
 * forward push. With swingsAutomatically on, each entry of the child into this trigger plays a
 * whoosh and flips the direction, and the next FixedUpdate stops the child and pushes it the other
 * way.
 */
using UnityEngine;

public class SwingObj : MonoBehaviour
{
    //Simple swing script which extends from the Swing_Hook prefab.

    public bool swingsAutomatically;

    public GameObject thisObj;
    Rigidbody thisRb;

    public float swingSpeed;
    bool reverse;
    [SerializeField] AudioSource swingSFX;
    AudioManager audioManager;
    bool forceAdded;
    bool hasCollided;

    // Start is called before the first frame update
    void Start()
    {
        thisObj = transform.GetChild(0).gameObject;
        thisRb = thisObj.GetComponent<Rigidbody>();
        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();

        GetComponent<HingeJoint>().connectedBody = thisObj.GetComponent<Rigidbody>();
        thisRb.AddForce(transform.forward * swingSpeed, ForceMode.Impulse);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (swingsAutomatically)
        {
            AutoSwing();
        }
    }

    void AutoSwing()
    {
        // Add a velocity constant to the pendulum swinger
        if(!forceAdded && thisRb != null)
        {
            // Stops the body first so each push gives the same speed, for example +swingSpeed and
            // then -swingSpeed.
            thisRb.velocity = Vector3.zero;

            if (!reverse)
            {
                thisRb.AddForce(transform.forward * swingSpeed, ForceMode.Impulse);
                forceAdded = true;
            }

            if (reverse)
            {
                thisRb.AddForce(transform.forward * -swingSpeed, ForceMode.Impulse);
                forceAdded = true;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Without swingsAutomatically, forceAdded stays false, so this never fires; hasCollided
        // makes one pass count only once until any exit.
        if (other.gameObject == thisObj && forceAdded && !hasCollided) 
        {
            audioManager.playAudio(swingSFX, AudioManager.SFX.Playground_Swing_Woosh, 3);
            reverse = !reverse;
            forceAdded = false;
            hasCollided = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        hasCollided = false;
    }
}
