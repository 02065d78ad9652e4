/*
 * Turns a falling plank into a seesaw: the first time it hits an object whose name contains
 * "base", it stops, turns off gravity, hinges itself to that object's body and disables the base's
 * box collider. From then on Update keeps reapplying the inspector's hinge axis and mass.
 */
using UnityEngine;

public class SeeSaw : MonoBehaviour
{
    Rigidbody thisRb;
    HingeJoint thisHinge;
    public bool attached;
    public Vector3 Axis;
    public float seeSawMass;
    // Start is called before the first frame update
    void Start()
    {
        thisRb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (attached)
        {
            // Fetches the hinge lazily, which covers attached already being set in the inspector.
            if (thisHinge == null)
            {
                thisHinge = GetComponent<HingeJoint>();
            }

            thisHinge.axis = Axis;
            thisRb.mass = seeSawMass;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name.Contains("base"))
        {
            if (!attached)
            {
                thisRb.useGravity = false;
                thisRb.velocity = Vector3.zero;
                thisRb.angularVelocity = Vector3.zero;

                if (!thisHinge)
                {
                    thisHinge = gameObject.AddComponent<HingeJoint>();
                    // Anchored at the plank's own pivot, so it turns about its center.
                    thisHinge.anchor = Vector3.zero;
                    thisHinge.connectedBody = collision.gameObject.GetComponent<Rigidbody>();
                }

                collision.gameObject.GetComponent<BoxCollider>().enabled = false;
                attached = true;
            }
        }
    }
}
