using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Child trigger of a checkpoint that keeps track of the spheres on its pad and activates the
/// checkpoint while the player stands on it.
/// </summary>
public class CheckPointActivation : MonoBehaviour
{
    /// <summary>
    /// Registers the player and any objects within the checkpoints
    /// </summary>
    List<GameObject> SpheresInBounds = new List<GameObject>();

    private void OnTriggerStay(Collider other)
    {
        //if the player is standing on the checkpoint, activate it
        if (other.gameObject.name == "Player")
        {
            // The CheckPoint is expected two levels above this object.
            CheckPoint ActiveCheckpoint = transform.parent.transform.parent.GetComponent<CheckPoint>();
            RespawnManager.Instance.RegisterCheckpoint(ActiveCheckpoint, other.gameObject);
            //activate all spheres that are on the checkpoint
            foreach (GameObject sphere in SpheresInBounds)
            {
                RespawnManager.Instance.RegisterCheckpoint(ActiveCheckpoint, sphere);
                ActiveCheckpoint.RegisterSphere(sphere);
            }
            ActiveCheckpoint.Activate();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Sphere"))
        {
            // Add has no duplicate check, so an object with two colliders can be listed twice.
            SpheresInBounds.Add(other.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Sphere"))
        {
            SpheresInBounds.Remove(other.gameObject);
        }
    }

}
