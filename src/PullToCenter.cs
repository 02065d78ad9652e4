/*
 * Pulls Rigidbodies on pullableLayers toward this trigger's centre while they are inside it,
 * tracking them in a list from entry to exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class PullToCenter : MonoBehaviour
{
    public LayerMask pullableLayers;
    public float pullSpeed;

    List<Rigidbody> collidedRbs = new List<Rigidbody>();
    float lastStayTime = -1f;

    void OnTriggerEnter(Collider other)
    {
        Rigidbody objRb = other.GetComponent<Rigidbody>();

        int collidedObjLayer = 1 << other.gameObject.layer;
        if ((pullableLayers.value & collidedObjLayer) > 0)
        {
            if (objRb != null)
            {
                collidedRbs.Add(objRb);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        // All tracked bodies are pulled once per physics step, however many colliders stay inside;
        // bodies destroyed inside the trigger are dropped.
        if (lastStayTime == Time.time)
        {
            return;
        }
        lastStayTime = Time.time;
        collidedRbs.RemoveAll(rb => rb == null);
        foreach(Rigidbody rb in collidedRbs)
        {
            // The direction is not normalized, so the pull grows with distance: 2 units away with
            // a pullSpeed of 3 gives an acceleration of 6.
            Vector3 direction = transform.position - rb.position;
            rb.AddForce(direction * pullSpeed, ForceMode.Acceleration);
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Removal ignores layers; a body whose colliders entered more than once is listed once per
        // entry, and each exit removes one listing.
        Rigidbody objRb = other.GetComponent<Rigidbody>();

        if (objRb != null)
        {
            collidedRbs.Remove(objRb);
        }
    }
}
