/*
 * Respawns this object when it lands after a high, fast fall. While the downward ray finds ground
 * at least 1 unit below, CheckHeight arms receiveFallDamage if the drop is at least maxHeight and
 * either the linear or the angular speed reaches minVelocityForDamage. The next collision then
 * releases the tether if it holds this object, disarms the flag and calls Respawn.RespawnObj.
 */
using UnityEngine;

public class FallDamage : MonoBehaviour
{
    Ray ray;
    RaycastHit hit;
    public float maxHeight;
    public float minVelocityForDamage;
    Rigidbody thisRb;
    TetherManager tetherManager;

    bool receiveFallDamage;
    // Start is called before the first frame update
    void Start()
    {
        tetherManager = TetherManager.Instance;
        thisRb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if(!Grounded())
        {
            CheckHeight();
        }
    }

    /// <summary>
    /// Also true when the ray hits nothing, so over a bottomless drop the object counts as grounded
    /// and is never armed.
    /// </summary>
    bool Grounded()
    {
        ray = new Ray(transform.position, -Vector3.up);
        if (Physics.Raycast(ray.origin, ray.direction, out hit))
        {
            if (Vector3.Distance(transform.position, hit.point) >= 1)
            {
                return false;
            }
        }
        return true;
    }

    void CheckHeight()
    {
        ray = new Ray(transform.position, -Vector3.up);
        if (Physics.Raycast(ray.origin, ray.direction, out hit))
        {
            float fallHeight = Vector3.Distance(transform.position, hit.point);
            // Either speed is enough, e.g. with minVelocityForDamage 5, a body spinning at 6 rad/s
            // is armed even while it falls slowly.
            bool reachedMinVelocity = thisRb.angularVelocity.magnitude >= minVelocityForDamage || thisRb.velocity.magnitude >= minVelocityForDamage;
            if(fallHeight >= maxHeight && reachedMinVelocity)
            {
                receiveFallDamage = true;
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if(receiveFallDamage)
        {
            if (tetherManager.AttachedObject == this.gameObject)
            {
                tetherManager.Detatch();
            }
            receiveFallDamage = false;
            this.gameObject.GetComponent<Respawn>().RespawnObj();
        }
    }
}
