using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Throws Rigidbodies that enter the funnel upward with a random tilt, then spins them for a while.
/// </summary>
public class TornadoPull : MonoBehaviour
{
    public List<LayerMask> validLayer = new List<LayerMask>();
    public float tornadoThrowSpeed;
    public float afterThrowRotationDuration;
    public float afterThrowRotationSpeed;
    public static bool isRotating = false;
    private void OnTriggerEnter(Collider other)
    {
        // Objects on a layer whose bit is in one of the listed masks are skipped.
        if (validLayer.Exists(layer => (layer.value & (1 << other.gameObject.layer)) > 0))
            return;

        Rigidbody rb = other.GetComponent<Rigidbody>();

        if (rb == null)
            return;

        // The tilt vector is a normalized set of Euler angles, so all its parts are zero or
        // positive and the throw always leans toward the positive axes.
        Vector3 throwDirection = this.transform.up + Random.rotation.eulerAngles.normalized;
        rb.AddForce(throwDirection * tornadoThrowSpeed, ForceMode.Impulse);
        // Started without its name, so the StopCoroutine by name at the end of one spin leaves the
        // others running.
        StartCoroutine(rotateAroundTornado(other.gameObject));
    }

    private System.Collections.IEnumerator rotateAroundTornado(GameObject obj)
    {
        float t = 0;
        // isRotating is static and shared, so it reads false as soon as any one spin ends, even
        // while others still run.
        isRotating = true;
        while(t < afterThrowRotationDuration)
        {
            t += Time.deltaTime;
            if(t > afterThrowRotationDuration)
            {
                t = afterThrowRotationDuration;
            }
            obj.transform.Rotate(obj.transform.up * afterThrowRotationSpeed * Time.deltaTime, Space.World);
            yield return null;
        }
        isRotating = false;
        StopCoroutine("rotateAroundTornado");
    }
}
