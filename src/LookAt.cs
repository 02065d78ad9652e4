/*
 * Turns this object about its vertical axis toward LookAtObj (by default the first Player-tagged
 * object) at up to rotationSpeed degrees per second, while the target is within lookAtDistance.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
    public GameObject LookAtObj;
    public float lookAtDistance;
    public float rotationSpeed;
    // Start is called before the first frame update
    void Start()
    {
        if(LookAtObj == null)
        {
            LookAtObj = GameObject.FindGameObjectWithTag("Player");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (CheckDistance() <= lookAtDistance)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, SetLookRot(), rotationSpeed * Time.deltaTime);
            // Keeping only the yaw stops the object from tilting when the target is above or below
            // it.
            transform.eulerAngles = new Vector3(0, transform.rotation.eulerAngles.y, 0);
        }
    }

    Quaternion SetLookRot()
    {
        return Quaternion.LookRotation(LookAtObj.transform.position - transform.position, Vector3.up);
    }

    float CheckDistance()
    {
        return Vector3.Distance(transform.position, LookAtObj.transform.position);
    }
}
