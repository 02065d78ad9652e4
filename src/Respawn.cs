/*
 * Puts this object back and stops its motion when RespawnObj is called or the object enters a
 * trigger tagged deathZone. thisRespawns picks the target: the Start position and rotation,
 * customPos, or Obj's current position, each shifted by respawnOffset. Only the original-position
 * mode also restores rotation.
 */
using UnityEngine;

public class Respawn : MonoBehaviour
{
    public enum respawnTypes
    {
        InOriginalPos,
        InCustomPos,
        ByObj
    }

    public respawnTypes thisRespawns;

    Vector3 originalPos;
    Vector3 originalRot;

    public Vector3 customPos;
    public GameObject Obj;
    public Vector3 respawnOffset;

    Rigidbody thisRb;
    // Start is called before the first frame update
    void Start()
    {
        // The Rigidbody is optional; without one, only the transform is reset.
        if(this.gameObject.GetComponent<Rigidbody>() != null)
        {
            thisRb = this.gameObject.GetComponent<Rigidbody>();
        }
        // e.g. a start at (0,5,0) with offset (0,1,0) respawns at (0,6,0).
        originalPos = transform.position;
        originalRot = transform.eulerAngles;
    }

    public void RespawnObj()
    {
        if (thisRb != null)
        {
            thisRb.angularVelocity = Vector3.zero;
            thisRb.velocity = Vector3.zero;
        }

        if (thisRespawns == respawnTypes.ByObj)
        {
            // Obj must be set in this mode, or this throws.
            transform.position = Obj.transform.position + respawnOffset;
        }
        else if (thisRespawns == respawnTypes.InCustomPos)
        {
            transform.position = customPos + respawnOffset;
        }
        else if (thisRespawns == respawnTypes.InOriginalPos)
        {
            transform.position = originalPos + respawnOffset;
            transform.rotation = Quaternion.Euler(originalRot);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "deathZone")
        {
            RespawnObj();
        }
    }

}
