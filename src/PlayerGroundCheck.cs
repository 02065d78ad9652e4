/*
 * Each physics step sphere-casts downward from one unit above the pivot against GroundLayers,
 * storing whether it hit in Grounded and the surface normal in GroundNormal for other player
 * components.
 */
using UnityEngine;

public class PlayerGroundCheck : MonoBehaviour
{
    [SerializeField]
    private LayerMask GroundLayers;
    private float DistToGround;
    public bool Grounded;

    public Vector3 GroundNormal; 

    void Start()
    {
        DistToGround = GetComponent<Collider>().bounds.extents.y;
    }
    void FixedUpdate()
    {
        Ray MyRay = new Ray(transform.position + new Vector3(0, 1, 0), (-transform.up / 2));
        RaycastHit hitInfo;

        float radius = GetComponent<Collider>().bounds.extents.x * 0.7f;
        // Reach is DistToGround - radius + 0.1, e.g. a half-height of 1 and a radius of 0.35 give
        // 0.75.
        Grounded = Physics.SphereCast(MyRay, radius, out hitInfo, DistToGround - radius + 0.1f, GroundLayers);

        
        // On a miss hitInfo keeps its default, so GroundNormal becomes zero.
        GroundNormal = hitInfo.normal;
    }
}
