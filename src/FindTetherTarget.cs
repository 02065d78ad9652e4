using UnityEngine;

/// <summary>
/// Locates tether targets straight ahead and snapping targets near the camera's view direction.
/// </summary>
public class FindTetherTarget : MonoBehaviour
{
    [SerializeField]
    private LayerMask TetherableLayer;
    [SerializeField]
    private LayerMask SnappableLayer;
    [SerializeField]
    private float CameraMinY = 02.32f;
    [SerializeField]
    private float CameraMaxY = 14.1f;
    [SerializeField]
    private float TetherRange = 4f;
    [SerializeField]
    private float SnappingRange = 9f;

    /// <summary>
    /// Linear remap. For example, 5 on the range 0 to 10 maps to 0 on the range -10 to 10.
    /// </summary>
    private float Remap(float value, float MinOld, float MaxOld, float MinNew, float MaxNew)
     {
        return ((value - MinOld) / (MaxOld - MinOld)) * (MaxNew - MinNew) + MinNew;
     }

    /// <summary>
    /// Casts a sphere from the origin forward to check if there's a TetherableObject
    /// </summary>
    public bool FindTarget(Transform origin, out RaycastHit targetInfo)
     {
        return FindTarget(origin, TetherRange, out targetInfo);
     }
    public bool FindTarget(Transform origin, float range, out RaycastHit targetInfo)
     {
        Ray ray = new Ray(origin.position, origin.forward);
        // A 0.4-radius sphere cast makes it easier to hit targets than a thin ray would.
        if(Physics.SphereCast(ray, .4f, out targetInfo, range, TetherableLayer))
            return true;
        return false;
     }
    
    /// <summary>
    /// Finds the best snappable target within range of the origin.
    /// </summary>
    /// <returns> The object closest to the centre of the camera within the circle </returns>
    public GameObject FindSnappingTarget(Transform origin)
     {
        return FindSnappingTarget(origin, SnappingRange);
     }
    public GameObject FindSnappingTarget(Transform origin, float range)
     {
        GameObject target = null;
        // This start value is above any possible angle, so the first candidate always wins the
        // first comparison.
        float LowestAngle = 361;
        Collider[] TargetsInDistance = Physics.OverlapSphere(origin.position, range, SnappableLayer);
        // Uses the camera's flattened horizontal direction, then adds a pitch based on height.
        Vector3 CameraDirection = new Vector3(Camera.main.transform.forward.x, 0, Camera.main.transform.forward.z);

        //Calculates how far is the camera above the ball which is used to calculate tilt
        float TargetCameraY = Camera.main.transform.position.y - origin.position.y;
        //Reversing it so a lower camera gives a higher value
        float remapValue = CameraMaxY - (TargetCameraY - CameraMinY);
        //Gets the angle at where the camera is looking from the ball and normalizes it
        float y = Mathf.Tan(Mathf.Clamp(Remap(remapValue, CameraMinY, CameraMaxY, -45f, 89f), -45f, 89f) * Mathf.Deg2Rad) * CameraDirection.magnitude;
        // A camera low above the ball gives a high remap value and so tilts the aim upward. The
        // 89-degree cap keeps Tan finite.
        CameraDirection.y = y;
        CameraDirection = CameraDirection.normalized;

        Vector3 SphereForwardVector = CameraDirection * range; 

        foreach (Collider collider in TargetsInDistance)
        {
            TetherSnappingObject TSO;
            TSO = collider.GetComponent<TetherSnappingObject>();
            // Every collider on SnappableLayer must carry TetherSnappingObject, or this line
            // throws.
            Vector3 ChildTargetVector = collider.transform.position + TSO.SnappingPointOffset - origin.position;
            float TargetAngle = Vector3.Angle(SphereForwardVector, ChildTargetVector);

            if (TargetAngle < LowestAngle)
            {
                target = collider.gameObject;
                LowestAngle = TargetAngle;
            }
        }
        return target;    
     }
}
