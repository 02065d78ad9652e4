using System.Collections.Generic;
using UnityEngine;

// empty objects in the heirachy will create Spawn Positions
public class RespawnPositions : MonoBehaviour
{
    //holds the list of spawn positions currently available
    private Dictionary<Vector3, GameObject> SpawnPoints = new Dictionary<Vector3, GameObject>();
    //holds the list of Halo sphere spawn positions
    private Dictionary<GameObject, GameObject> HaloSpheres = new Dictionary<GameObject, GameObject>();

    [SerializeField] GameObject SphereHaloPrefab;
    [SerializeField] Material TransparentMaterialPrefab;

    // Start is called before the first frame update
    void Start()
    {
        //for each empty pray in the heirachy, add it into the respawn positions list
        foreach (Transform position in transform)
        {
            // A child named "Player" reserves its slot for the player, which is found by its tag so
            // that the marker itself is not taken for it.
            if (position.name == "Player")    // having an object called player lets you spawn in the player as well
            {
                // Two children at the same position make Add throw.
                SpawnPoints.Add(position.transform.position, GameObject.FindGameObjectWithTag("Player"));
            }
            else
            {
                SpawnPoints.Add(position.transform.position, null);
            }
        }
    }

    /// <summary>
    /// Add the respawnable object into the halo sphere spawn position in the element
    /// </summary>
    public void AddRespawnObject(GameObject obj)
    {
        // Objects already placed are skipped, so each one holds at most one slot.
        if (SpawnPoints.ContainsValue(obj))
        {
            return;
        }

        foreach (var respawnobject in SpawnPoints)
        { 
            if(respawnobject.Value == null)
            {
                // Setting an existing key while the loop runs changes the dictionary and throws on
                // the next step, which the return right after avoids.
                SpawnPoints[respawnobject.Key] = obj;
                GameObject HaloSphere = Instantiate(SphereHaloPrefab, respawnobject.Key, Quaternion.identity, transform.parent);
                // The halo takes the sphere's colour at 30% opacity, so the player can see which
                // sphere belongs in each slot.
                Material HaloSphereMat = new Material(obj.GetComponent<MeshRenderer>().material);
                Material TransparentMat = new Material(TransparentMaterialPrefab);
                TransparentMat.color = new Color(HaloSphereMat.color.r, HaloSphereMat.color.g, HaloSphereMat.color.b, 0.3f);
                HaloSphere.GetComponent<MeshRenderer>().material = TransparentMat;
                Destroy(HaloSphereMat);
                HaloSpheres.Add(obj, HaloSphere);
                return;
            }
        }
        // Logged when every slot is taken; the object is not placed.
        Debug.LogError("too many objects tried to register at checkpoint");
    }

    /// <summary>
    /// get the respawn position of the respawnable object
    /// </summary>
    public Vector3 GetRespawnPosition(GameObject obj)
    {
        foreach (var respawnobject in SpawnPoints)
        { 
            if (respawnobject.Value == obj)
            {
                return respawnobject.Key;
            }
        }
        // The object has not been spawned in at all????
        return Vector3.zero;
    }

    /// <summary>
    /// remove the respawnable object in the checkpoint attached
    /// </summary>
    public void RemoveSpawnObject(GameObject obj)
    {
        if (SpawnPoints.ContainsValue(obj))
        {
            GameObject haloSphere = HaloSpheres[obj];
            Vector3 spawnPoint = GetRespawnPosition(obj);
            HaloSpheres.Remove(obj);
            Destroy(haloSphere.GetComponent<MeshRenderer>().sharedMaterial);
            Destroy(haloSphere);
            // The slot is freed for the next sphere.
            SpawnPoints[spawnPoint] = null;
        }
    }
}
