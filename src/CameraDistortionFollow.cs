using UnityEngine;

public class CameraDistortionFollow : MonoBehaviour
{
    public Camera cam;
    public Vector3 distance;

    Vector3 defaultRot;
    // Start is called before the first frame update
    void Start()
    {
        defaultRot = transform.rotation.eulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = cam.transform.position + cam.transform.rotation * distance;
        transform.rotation = cam.transform.rotation * Quaternion.Euler(defaultRot);
    }
}
