/*
 * On contact with any body that has a Rigidbody, applies an impulse pushing it horizontally away
 * from the contact point. The push is addedForce times either this object's own speed or 1,
 * depending on factorInObjVelocity. For example, with addedForce 10 and this object moving at 3,
 * the impulse is 30.
 */
using UnityEngine;

public class AddForceOnCollision : MonoBehaviour
{
    private Vector3 shootDirection;
    public float addedForce;
    public bool factorInObjVelocity;
    private float thisVelocity;
    private Rigidbody thisRb;

    void Start()
    {
        if(GetComponent<Rigidbody>())
        {
            thisRb = GetComponent<Rigidbody>();
        }
    }
    
    private void OnCollisionEnter(Collision collision)
    {
        Rigidbody rb = collision.gameObject.GetComponent<Rigidbody>();

        if (rb != null)
        {
            // The contact point minus the other object's position points toward the contact, so
            // negating it below pushes the other object away from where it was hit; the y part is
            // zeroed to keep the push flat.
            shootDirection = collision.GetContact(0).point - collision.transform.position;

            if(factorInObjVelocity)
            {
                thisVelocity = thisRb.velocity.magnitude;
            }
            else
            {
                thisVelocity = 1f;
            }

            rb.AddForce(new Vector3(-shootDirection.normalized.x, 0,-shootDirection.normalized.z) * addedForce * thisVelocity, ForceMode.Impulse);
        }
        
        
    }
}
