/*
 * Behaviour that picks a random object tagged pullToName as its target. Each time it runs while
 * grounded, it pushes the sphere toward that target with an impulse. The push is weaker while this
 * sphere is tethered.
 */
using System.Collections.Generic;
using UnityEngine;

public class PullBehaviour : BehaviourBase
{
    List<GameObject> targets = new List<GameObject>();
    Rigidbody thisRb;
    public string pullToName;
    public GameObject currentTarget;

    public override void Start()
    {
        base.Start();
        thisRb = GetComponent<Rigidbody>();
        // An empty or null tag skips the lookup, which leaves currentTarget null, so Behaviour
        // does nothing.
        if(pullToName != null && pullToName != "")
        {
            targets.AddRange(GameObject.FindGameObjectsWithTag(pullToName));
        }

        if (targets.Count != 0)
        {
            currentTarget = targets[Random.Range(0, targets.Count)];
        }

    }

    /// <summary>
    /// Returns true when the downward ray hits something closer than one unit, and also when it
    /// hits nothing at all.
    /// </summary>
    bool Grounded()
    {
        Ray ray = new Ray(transform.position, -Vector3.up);
        if (Physics.Raycast(ray.origin, ray.direction, out RaycastHit hit))
        {
            float distance = Vector3.Distance(transform.position, hit.point);
            if (distance >= 1f)
            { return false; }
        }
        return true;
    }

    public override void Behaviour()
    {
        if (Grounded() && currentTarget != null)
        {
            Pull();
        }
    }

    void Pull()
    {
        float strength;
        bool foundTetherManager = false;
        if (TetherManager != null && TetherManager.AttachedObject == gameObject)
        {
            if (TetherManager.IsAttached)
            {
                foundTetherManager = true;
            }
        }
        if (foundTetherManager)
        {
            // Example: a strength of 3 becomes 2 while this sphere is the attached one.
            strength = currentBehaviourStrength / 1.5f;
        }
        else
        {
            strength = currentBehaviourStrength;
        }

        // Dir is not normalized, so the impulse grows with distance. A target 4 units away gives 4
        // times the strength sideways, plus 0.5 times the strength as upward lift.
        Vector3 Dir = currentTarget.transform.position - transform.position;
        Dir += Vector3.up * 0.5f;
        thisRb.AddForce(Dir * strength, ForceMode.Impulse);
    }

    private void OnTriggerEnter(Collider other)
    {
        // A tornado re-rolls the target, when there are targets to choose from.
        if (other.gameObject.name.Contains("Tornado") && targets.Count != 0)
        {
            currentTarget = targets[Random.Range(0, targets.Count)];
        }
    }
}
