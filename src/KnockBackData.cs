/*
 * When useVelocity is on, each physics step sums linear and angular speed into velocity and keeps
 * the largest sum in velocityMax.
 */
using UnityEngine;

public class KnockBackData : MonoBehaviour
{
    [HideInInspector]
    public float velocity;

    [HideInInspector]
    public float velocityMin;
    [HideInInspector]
    public float velocityMax;
    public float addedForce;
    Rigidbody thisRb;

    public bool useVelocity;
    // Start is called before the first frame update
    void Start()
    {
        if(useVelocity)
        {
            thisRb = GetComponent<Rigidbody>();
            velocityMin = 0;
        }
    }

    void FixedUpdate()
    {
        if(useVelocity)
        {
            // Magnitudes of different units are added, e.g. 3 m/s and 2 rad/s give 5.
            velocity = thisRb.velocity.magnitude + thisRb.angularVelocity.magnitude;
            if (velocity > velocityMax)
            {
                velocityMax = velocity;
            }
        }
    }
}
