/*
 * When spawn is true, it instantiates the sphere prefab at the origin with zeroed velocities. It
 * then attaches a SpawnSphereInfo that points back to this spawner.
 */
using UnityEngine;

public class SphereSpawner : MonoBehaviour
{
    public GameObject SpherePrefab;
    public void SpawnSphere(bool spawn, GameObject origin)
    {
        if(!spawn) {return;}
        
        GameObject Sphere = Instantiate(SpherePrefab);
        Rigidbody rb = Sphere.GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        SpawnSphereInfo spawnSphereInfo = Sphere.AddComponent<SpawnSphereInfo>();
        spawnSphereInfo.Origin = gameObject;
        Sphere.transform.position = origin.transform.position;
    }
}
