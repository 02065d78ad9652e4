/*
 * Jitters the mesh's vertices every frame for duration seconds after any collision. After a
 * further duration seconds it puts back the vertices captured at Start.
 */
using UnityEngine;

public class CollisionWobble : MonoBehaviour
{
    public MeshFilter filter;
    Mesh thisMesh;
    public float randomPos;
    public float duration;
    Vector3[] defaultVerts;

    void Start()
    {
        thisMesh = filter.mesh;
        defaultVerts = thisMesh.vertices;
    }

    void Wobble()
    {
        Vector3[] verts = thisMesh.vertices;

        for (int i = 0; i < verts.Length; i++)
        {
            // Offsets add onto the previous frame's vertices, so the distortion builds up over the
            // wobble rather than staying within randomPos of the rest shape.
            verts[i] += randVector(randomPos);
        }

        thisMesh.vertices = verts;
    }

    private void OnCollisionEnter(Collision collision)
    {
        StartCoroutine("Wobbling");
    }

    System.Collections.IEnumerator Wobbling()
    {  
        float t = 0;
        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
            {
                t = duration;
            }

            Wobble();
            yield return null;
        }

        yield return new WaitForSeconds(duration);
        thisMesh.vertices = defaultVerts;
        Debug.Log("Stop");
        StopCoroutine("Wobbling");
    }

    private void Update()
    {

    }

    public static Vector3 randVector(float range)
    {
        // Each component lies in [-range/2, range/2]; a range of 0.2 gives offsets of up to 0.1 on
        // each axis.
        float x = Random.Range(-range * 0.5f, range * 0.5f);
        float y = Random.Range(-range * 0.5f, range * 0.5f);
        float z = Random.Range(-range * 0.5f, range * 0.5f);
        return new Vector3(x, y, z);
    }
}
