/*
 * Spins the object every frame about its up, right or forward axis, chosen by the letters "Y", "X"
 * or "Z". It can raise the spin speed in steps over time. When rotatesOtherObjects is set, objects
 * that touch it or stay in its trigger become its children, so they turn with it, and they are
 * unparented when they leave.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class BasicObjRotation : MonoBehaviour
{
    public string rotateAround;
    public float rotationSpeed;
    public bool rotatesOtherObjects;

    public bool speedUpOverTime;
    public float speedIncrease;
    public float maxSpeed;
    float speedUpTimer;
    public float speedUpInterval;

    void Update()
    {
        RotateAroundAxis();

        if(speedUpOverTime)
        {
            SpeedUp();
        }
    }

    private void RotateAroundAxis()
    {
        // Any string other than "Y", "X" or "Z" leaves the object still; rotationSpeed is added
        // per frame, not scaled by Time.deltaTime.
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

    private void SpeedUp()
    {
        speedUpTimer += Time.deltaTime;
        // The speed can pass maxSpeed by up to one step: at 9 with max 10 and an increase of 2, it
        // becomes 11 and then stops rising.
        if(speedUpTimer > speedUpInterval && rotationSpeed < maxSpeed)
        {
            rotationSpeed += speedIncrease;
            speedUpTimer = 0;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if(rotatesOtherObjects)
        {
            collision.gameObject.transform.parent = null;
            // worldPositionStays is true, so the touching object keeps its world position and only
            // starts following this object's rotation from here on.
            collision.gameObject.transform.SetParent(transform, true);
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if(rotatesOtherObjects)
        {
            collision.gameObject.transform.parent = null;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if(rotatesOtherObjects)
        {
            // Runs on every trigger-stay step, so the object is parented again each time while it
            // stays inside.
            other.gameObject.transform.parent = null;
            other.gameObject.transform.SetParent(transform, true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(rotatesOtherObjects)
        {
            other.gameObject.transform.parent = null;
        }
    }
}
