/*
 * Moves the object in a loop through the positions of TargetAnchors, starting from where it
 * stands. Speed follows a sine curve over each leg, fastest midway. Anchor positions are copied
 * once in Start, so moving the anchors later has no effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveFromTo : MonoBehaviour
{
    [SerializeField] private bool Move = true;

    private List<Vector3> TargetPoints;

    [SerializeField]
    private List<Transform> TargetAnchors;
    [SerializeField]
    private float MaxSpeed;

    public int index;

    public Vector3 nextTargetPosition;
    public Vector3 lastTargetPosition;

    void Start()
    {
        // With fewer than two anchors, movement is turned off and TargetPoints is never built.
        if(Move && TargetAnchors.Count <= 1)
        {
            Move = false;
        }

        if (!Move) return;

        TransformsToPositions();
        lastTargetPosition = transform.position;
        // The first leg runs from the starting position to anchor 0, and later legs run between
        // anchors, wrapping back to 0 after the last.
        nextTargetPosition = TargetPoints[0];

        index = 0;
    }

    void Update()
    {
        if (!Move) return;

        //simple linear path between points
        LinearPathMove();
    }

    private void LinearPathMove()
    {
        Vector3 distanceToTravel = nextTargetPosition - transform.position;

        // A target counts as reached within 0.2 units, since the frame step rarely lands exactly
        // on it.
        if (distanceToTravel.magnitude < 0.2f)
        {
            ChangeTargetPosition();
            distanceToTravel = nextTargetPosition - transform.position;
        }
        // anglePart is π times the fraction of the leg still ahead: 5 left on a 10-unit leg gives
        // π/2, so the speed is 3 + MaxSpeed; near either end it drops toward 3.
        float anglePart = distanceToTravel.magnitude / (nextTargetPosition - lastTargetPosition).magnitude * Mathf.PI;

        float sinSpeedAmplifier = 3f + MaxSpeed * Mathf.Sin(anglePart);

        Vector3 translateDirection = distanceToTravel.normalized;

        transform.position = transform.position + translateDirection * sinSpeedAmplifier * Time.deltaTime;
    }

    private void TransformsToPositions()
    {
        TargetPoints = new List<Vector3>();

        foreach (Transform t in TargetAnchors)
        {
            Vector3 targetVec = t.position;
            TargetPoints.Add(targetVec);
        }
    }

    private void ChangeTargetPosition()
    {
        lastTargetPosition = nextTargetPosition;
        index = (index + 1) % TargetPoints.Count;
        nextTargetPosition = TargetPoints[index];
    }
}
