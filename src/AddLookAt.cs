/*
 * Turns on this object's LookAt component whenever LookAtTrigger raises triggerLookAt, subscribing
 * in Start and unsubscribing when destroyed.
 */
using UnityEngine;

public class AddLookAt : MonoBehaviour
{
    LookAt thisLookAt;

    void Start()
    {
        thisLookAt = GetComponent<LookAt>();
        LookAtTrigger.triggerLookAt += Add;
    }

    void OnDestroy()
    {
        LookAtTrigger.triggerLookAt -= Add;
    }

    void Add()
    {
        if(thisLookAt != null)
        {
            thisLookAt.enabled = true;
        }
    }

    void Update()
    {
        
    }
}
