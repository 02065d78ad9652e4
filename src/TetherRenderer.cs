/*
 * Draws a smoothed tether from Player through the section objects held by TetherManager.Instance
 * to Target. While rendering is on, Update rebuilds each frame one quadratic curve for every three
 * consecutive points of that chain. It places the curve element objects along those curves, facing
 * along the curve, and fills the LineRenderer from the same curves. SetTarget turns rendering on
 * and creates the elements on its first call, so DontRender relies on a prior SetTarget call.
 */
using System.Collections.Generic;
using UnityEngine;

public class TetherRenderer : MonoBehaviour
{
    [SerializeField] float width = 0.15f;
    [SerializeField] int TetherElementDensity = 5;
    [SerializeField] int TetherLineSectionCount = 10;
    [SerializeField] List<GameObject> CurveElementPrefab = new List<GameObject>();
    Vector3[] positions = new Vector3[2];

    private bool Rendering;
    LineRenderer lineRenderer;
    [SerializeField] Transform Player;
    public Transform Target;

   

    /// <summary>
    /// One element per TetherElementDensity step per section, created by InitCurveElements and
    /// reused on later targets.
    /// </summary>
    GameObject[] CurveElements;

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.useWorldSpace = true;
        Rendering = false;
    }

    void Update()
    {
        if (Rendering)
        {
            RenderTether();
        }
    }

    public void SetTarget(Transform target)
    {

        Target = target;
        Rendering = true;
        if (CurveElements == null)
        {
            InitCurveElements();
        }
        foreach(GameObject g in CurveElements)
        {
            g.GetComponent<MeshRenderer>().enabled = true;
        }
        lineRenderer.enabled = true;
    }

    public void DontRender()
    {
        

        Rendering = false;

        foreach (GameObject g in CurveElements)
        {
            g.GetComponent<MeshRenderer>().enabled = false;
        }
        lineRenderer.enabled = false;
        

    }

    void RenderTether()
    {
        GameObject[] temp = TetherManager.Instance.Sections;
        // The chain is Player, then every section, then Target, so with 3 sections it holds 5
        // objects and gives 3 curves.
        GameObject[] _TetherSections = new GameObject[temp.Length + 2];
        _TetherSections[0] = Player.gameObject;
        for (int i = 1; i < _TetherSections.Length - 1; i++)
        {
            _TetherSections[i] = temp[i - 1];
        }
        _TetherSections[_TetherSections.Length - 1] = Target.gameObject;





        // With no sections the chain has only 2 points, which cannot form a curve, so nothing is
        // redrawn.
        if (CurveElementPrefab == null || _TetherSections == null || _TetherSections.Length < 3)
        {
            return;
        }

        

        lineRenderer.startWidth = width;
        lineRenderer.endWidth = width;

        // Kept at 2 or more so the last-curve step 1/(n-1) never divides by zero.
        if (TetherElementDensity < 2)
        {
            TetherElementDensity = 2;
        }

        if (TetherLineSectionCount < 2)
        {
            TetherLineSectionCount = 2;
        }

        // For example, 10 points per curve times 3 curves gives 30 line positions.
        lineRenderer.positionCount = TetherLineSectionCount * (_TetherSections.Length - 2);

        Vector3 p0, p1, p2;
        Vector3 pos, fwd;


        for (int i = 0; i < _TetherSections.Length - 2; i++)
        {
            // A missing object stops the frame here, leaving later elements and positions as drawn
            // in the previous frame.
            if(_TetherSections[i] == null || _TetherSections[i+1]==null || _TetherSections[i + 2]==null)
            {
                return;
            }
            // Each curve runs from the midpoint before the middle object to the midpoint after it,
            // with the middle object as control point, so neighbouring curves meet smoothly.
            p0 = 0.5f * (_TetherSections[i].transform.position + _TetherSections[i + 1].transform.position);
            p1 = _TetherSections[i + 1].transform.position;
            p2 = 0.5f * (_TetherSections[i + 1].transform.position + _TetherSections[i + 2].transform.position);



            float step = 1.0f / TetherElementDensity;
            // Only the last curve reaches t = 1, because every other curve's end point is the next
            // curve's start: density 5 gives t = 0 to 0.8 in steps of 0.2, but 0 to 1 in steps of
            // 0.25 on the last curve.
            if (i == _TetherSections.Length - 3)
            {
                step = 1.0f / (TetherElementDensity - 1);
            }



            for (int j = 0; j < TetherElementDensity; j++)
            {
                float t = j * step;


                pos = (1 - t) * (1 - t) * p0 + 2 * (1 - t) * t * p1 + t * t * p2;

                // Derivative of the curve, used as the facing direction.
                fwd = 2 * (1 - t) * (p1 - p0) + 2 * t * (p2 - p1);


                CurveElements[i * TetherElementDensity + j].transform.position = pos;
                CurveElements[i * TetherElementDensity + j].transform.rotation = Quaternion.LookRotation(fwd);

            }

            step = 1.0f / TetherLineSectionCount;
            if (i == _TetherSections.Length - 3)
            {
                step = 1.0f / ((TetherLineSectionCount - 1));
            }
            for (int j = 0; j < TetherLineSectionCount; j++)
            {
                float t = j * step;

                // Quadratic Interpolation
                
                pos = (1 - t) * (1 - t) * p0 + 2 * (1 - t) * t * p1 + t * t * p2;

                lineRenderer.SetPosition(j + i * TetherLineSectionCount, pos);

            }

            

            
        }

        



    }


    void InitCurveElements()
    {
        // Sized from the section count at first use, which matches 3 sections giving 15 elements
        // at density 5.
        int nSections = TetherManager.Instance.Sections.Length;
        int nElements = TetherElementDensity * nSections;

        CurveElements = new GameObject[nElements];

        for (int i = 0; i < nElements; i++)
        {

            // Prefabs are used in turn, so two prefabs alternate along the tether.
            CurveElements[i] = Instantiate(CurveElementPrefab[i % CurveElementPrefab.Count]);
        }
    }

}
