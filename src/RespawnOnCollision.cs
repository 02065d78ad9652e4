/*
 * Passes any object entering this trigger to the shared respawn manager when it is named Player or
 * on the Sphere layer.
 */
using UnityEngine;

public class RespawnOnCollision : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        // 检查是否碰到 Sphere 层的对象
        if (other.gameObject.name == "Player" || other.gameObject.layer == LayerMask.NameToLayer("Sphere"))
        {
            // The object that entered is what gets respawned, not this trigger's own object.
            RespawnManager.Instance.Respawn(other.gameObject);
        }
    }
}
