/*
 * Highlights an object by adding a second material and removes the highlight by keeping only the
 * first one.
 */
using UnityEngine;

public class TetherSnappingObject : MonoBehaviour
{
    public Vector3 SnappingPointOffset;

    Material HighlightMaterial;
    MeshRenderer MyMeshRenderer;
    // Start is called before the first frame update
    void Start()
    {
        HighlightMaterial = Resources.Load<Material>("Materials/Highlight");
        MyMeshRenderer = GetComponent<MeshRenderer>();
    }

    public void Select()
    {
        // The highlight material is loaded from Resources in Start, so Select must run after
        // Start.
        MyMeshRenderer.materials=new Material[] { MyMeshRenderer.material, HighlightMaterial };
    }

    public void Deselect()
    {
        MyMeshRenderer.materials = new Material[] { MyMeshRenderer.material };

    }
}
