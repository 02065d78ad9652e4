/*
 * Holds a public connection point and records the first instance in a private static field,
 * logging an error for any later instance.
 */
using UnityEngine;

public class TetheringInfo : MonoBehaviour
{

    private static TetheringInfo Instance;
    public Vector3 ConnectionPoint;

    void Awake()
    {
        

        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogError("Error: More than one Instance of TetheringInfo was created");
        }
    }
}
