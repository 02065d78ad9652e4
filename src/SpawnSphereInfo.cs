/*
 * Links a spawned sphere to its spawner, reactivating the spawner and removing the sphere on
 * return.
 */
using UnityEngine;

public class SpawnSphereInfo : MonoBehaviour
{
    public GameObject Origin;

    public void ReturnToOrigin()
    {
        Origin.SetActive(true);
        Origin.GetComponent<BoxCollider>().isTrigger = true;

        transform.position = new Vector3(0, -500, 0);
        Destroy(gameObject, 1);
    }
}
