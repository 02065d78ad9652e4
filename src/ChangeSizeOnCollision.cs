/*
 * Gives the object a random scale when something on an accepted layer hits it faster than
 * minCollisionVelocity, then restores the scale it had at Start after sizeChangeDuration seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeSizeOnCollision : MonoBehaviour
{
    bool valid;
    Vector3 defaultSize;
    public Vector3 maxSizeChange;
    public float sizeChangeDuration;

    public float minCollisionVelocity;

    public List<LayerMask> validLayers = new List<LayerMask>();

    private void Start()
    {
        defaultSize = transform.localScale;
    }

    public bool CollisionInValidLayer(LayerMask collisionLayer)
    {
        foreach (LayerMask validLayer in validLayers)
        {
            // The mask contains the layer when OR-ing in that layer's bit leaves it unchanged; for
            // layer 8, bit 1 << 8 = 256 must already be set.
            valid = validLayer == (validLayer | (1 << collisionLayer));

            if (valid == true)
                break;
        }

        return valid;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (CollisionInValidLayer((LayerMask)collision.gameObject.layer))
        {
            if(collision.relativeVelocity.magnitude > minCollisionVelocity)
            {
                float x, y, z;
                // Each axis is picked between the current scale and maxSizeChange, so a second hit
                // before the reset starts from the already changed size.
                x = Random.Range(transform.localScale.x, maxSizeChange.x);
                y = Random.Range(transform.localScale.y, maxSizeChange.y);
                z = Random.Range(transform.localScale.z, maxSizeChange.z);

                transform.localScale = new Vector3(x,y,z);

                StartCoroutine("changeSize");
            }
                
        }
    }

    System.Collections.IEnumerator changeSize()
    {
        yield return new WaitForSeconds(sizeChangeDuration);

        transform.localScale = defaultSize;
    }
}
