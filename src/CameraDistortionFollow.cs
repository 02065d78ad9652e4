using UnityEngine;

public class CameraDistortionFollow : MonoBehaviour
{
    public Camera cam;
    public Vector3 distance;

    Vector3 defaultRot;
    // Start is called before the first frame update
    void Start()
    {
        // The starting rotation is stored but never read.
        defaultRot = transform.rotation.eulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
