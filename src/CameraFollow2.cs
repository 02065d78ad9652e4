using UnityEngine;

public class CameraFollow2 : MonoBehaviour
{
    public GameObject PlayerRef;
    public float CameraSpeed = 10;
    float CameraZPos;

    // Start is called before the first frame update
    void Start()
    {
        CameraZPos = transform.position.z;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Moves at most CameraSpeed units per second toward the player, keeping the z from Start
        // so the camera stays in front of the scene.
        Vector2 newPosition = Vector2.MoveTowards(transform.position, PlayerRef.transform.position, Time.deltaTime * CameraSpeed);
        transform.position = new Vector3(newPosition.x, newPosition.y, CameraZPos);
    }
}
