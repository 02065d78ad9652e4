/*
 * Behaviour that sets the rigidbody's drag to the current strength for two seconds, then restores
 * the drag read at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StaticBehaviour : BehaviourBase
{
    Rigidbody thisRb;
    float defaultDrag;
    public override void Start()
    {
        base.Start();
        thisRb = GetComponent<Rigidbody>();
        defaultDrag = thisRb.drag;
    }

    public override void Behaviour()
    {
        thisRb.drag = currentBehaviourStrength;
        // Every call starts its own timer, each restoring the default drag two seconds later.
        StartCoroutine(waitRoutine());
    }

    IEnumerator waitRoutine()
    {
        yield return new WaitForSeconds(2);
        thisRb.drag = defaultDrag;
        StopCoroutine(waitRoutine());
    }


}
