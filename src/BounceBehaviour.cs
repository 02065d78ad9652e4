/*
 * Makes a physics body hop near the ground: when Behaviour finds ground within 1 unit below and a
 * TetherManager is set, Bounce applies a random upward impulse scaled by currentBehaviourStrength.
 */
using UnityEngine;

public class BounceBehaviour : BehaviourBase
{
    Rigidbody thisRb;

    public override void Start()
    {
        base.Start();
        thisRb = GetComponent<Rigidbody>();
    }

    private bool Grounded()
    {
        Ray ray = new Ray(transform.position, -Vector3.up);
        // A ray that hits nothing at all also counts as grounded.
        if (Physics.Raycast(ray.origin, ray.direction, out RaycastHit ray_out) &&
            Vector3.Distance(transform.position, ray_out.point) >= 1)
            return false;

        return true;
    }

    public override void Behaviour()
    {
        if(Grounded() && this.TetherManager != null)
        {       
            Bounce();
        }
    }

    private void Bounce()
    {
        float force;
        if (this.TetherManager.AttachedObject == this.gameObject && this.TetherManager.IsAttached)
        {
            // Strength 10 gives force 8 while the tether holds this object.
            force = currentBehaviourStrength / 1.25f;
        }
        else
        {
            force = currentBehaviourStrength;
        }
        // Up plus a random unit vector has a y between 0 and 2, so the hop never points down.
        Vector3 bounceDirection = (Vector3.up + Random.rotation * Vector3.up);
        thisRb.AddForce(bounceDirection * force, ForceMode.Impulse);
    }
}
