using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spins a bat either steadily around rotationAxis or, when atRandom, picks a new local axis every
/// interval, with optional per-axis angle clamping.
/// </summary>
public class RotateBat : MonoBehaviour {

    //Enums allow me to create a set list of variables for the inspector to use. Simply gives me more control over
    //the usablity whenever I revisit my code to add something to it.

    public enum howRotate { atRandom, aroundRotationAxis};
    public howRotate thisRotates = howRotate.atRandom;
    public Vector3 rotationAxis;

    public bool clampRotation;
    bool wasClamped;
    public float clampX;
    public float clampY;
    public float clampZ;

    public bool reverseOnClamp;

    string rotateAround;
    List<string> Axis = new List<string>();

    public float rotationSpeed;

    public float interval;
    public HasTimer timer;

    void OnDrawGizmos()
    {
        Debug.DrawRay(transform.position, rotationAxis * 5, Color.cyan);
    }

    void Start()
    {
        Axis.Add("X");
        Axis.Add("Y");
        Axis.Add("Z");
    }

    void Update()
    {
        // aroundRotationAxis turns about rotationAxis; atRandom turns about the axis chosen below.
        if (thisRotates == howRotate.aroundRotationAxis)
        {
            Rotate();
        }

        if (clampRotation)
        {
            ClampRotation();
        }

        if (thisRotates == howRotate.atRandom)
        {
            RotateAroundAxis();

            // The timer is reset by hand after each axis change so it can fire again after the
            // next interval.
            timer.Timer(interval);

            if (timer.stopTimer)
            {
                ChangeAxis();
                timer.stopTimer = false;
                timer.timer = 0;
            }
        } 
    }

    //Rotates the object around any direction, is User interactible through the rotationAxis variable
    void Rotate()
    {
        // The step is rotationSpeed degrees per frame, not per second, so the spin speed follows
        // the frame rate.
        transform.Rotate(rotationAxis.normalized, rotationSpeed);
    }

    //Rotates the object around any axis given, useful when not given axis in inspector
    void RotateAroundAxis()
    {
        switch (rotateAround)
        {
            case "Y":
                transform.Rotate(transform.up.normalized, rotationSpeed);
            break;

            case "X":
                transform.Rotate(transform.right.normalized, rotationSpeed);
            break;

            case "Z":
                transform.Rotate(transform.forward.normalized, rotationSpeed);
            break;
        }
    }

    void ClampRotation()
    {
        //For some reason, the Unity inspector doesn't give correct values for the x,y and z of an objects local rotation.
        //Here I'm simply checking the values of the given euler angle, if they're outside the 0-180 clamp interval, an equal amount to
        //360 is removed from the value so it can be correctly processed by clampx, clampy & clampz.
        Vector3 temp = transform.eulerAngles;

        // eulerAngles come back as 0..360; shifting values of 180 and above down by 360 gives
        // -180..180, e.g. 350 becomes -10, so the symmetric clamp below works.
        if (temp.x >= 180)
        {
            temp.x -= 360;
        }
        if (temp.y >= 180)
        {
            temp.y -= 360;
        }
        if (temp.z >= 180)
        {
            temp.z -= 360;
        }

        //Here I'm simply clamping my values between an max angle and -max, meaning the clamp is applied around the z, y and x axis.
        temp.x = Mathf.Clamp(temp.x, -clampX, clampX);
        temp.y = Mathf.Clamp(temp.y, -clampY, clampY);
        temp.z = Mathf.Clamp(temp.z, -clampZ, clampZ);

        //This allows me to reverse the rotationAxis of the given axis' angle once it has reached MAX or -MAX.
        //If the object is clamped but doesn't use the RotateAround enum, this has no meaning whatsoever.
        if (temp.x == clampX || temp.x == -clampX ||
            temp.y == clampY || temp.y == -clampY ||
            temp.z == clampZ || temp.z == -clampZ)
        {
            // wasClamped is cleared only once the angle leaves the limit, so the speed flips once
            // per arrival.
            if (reverseOnClamp && !wasClamped)
            {
                rotationSpeed *= -1;
                wasClamped = true;
            }
        }
        else
        {
            wasClamped = false;
        }

        //Changes the objects rotation with a lerp.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(temp), 6);
    }

    void ChangeAxis()
    {
        //chooses "x", "y" or "z" at random
        rotateAround = Axis[Random.Range(0, Axis.Count)];
    }
}
