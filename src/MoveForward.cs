using UnityEngine;

public class MoveForward : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Moves 5 units per second along world forward, not along the object's own facing.
        transform.position += Vector3.forward * Time.deltaTime*5f ;
    }
}
