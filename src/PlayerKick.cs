/*
 * Charges a kick while the right mouse button is held and releases it on the first physics step
 * after the button goes up. FixedUpdate raises KickForce toward MaxKickForce, then on release
 * pushes the Rigidbody of every collider on SphereLayer within the sphere away from the player,
 * raises onKickHit or onKick, and resets the charge. Sounds go through the AudioManager found in
 * Start.
 */
using System;
using UnityEngine;

public class PlayerKick : MonoBehaviour
{
    [SerializeField] float MinKickForce;
    public float MaxKickForce;
    public float KickForce;
    [SerializeField] LayerMask SphereLayer;
    [SerializeField] float KickSphereRadius;
    bool QDown;

    public Action<float> onKickHit;
    public Action<float, LayerMask> onKick;

    [SerializeField] AudioSource chargeSFX, KickSFX, deChargeSFX;
    AudioManager audioManager;
    void Start()
    {
        KickForce = MinKickForce;
        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();
    }


    void FixedUpdate()
    {
        if (Input.GetMouseButton(1))
        {
            QDown = true;
            if (KickForce < MaxKickForce)
            {
                // Each step adds a hundredth of MaxKickForce, so from a MinKickForce of 0 the cap
                // is reached after 100 fixed steps.
                KickForce += MaxKickForce / 100;
            }
            else
            {
                audioManager.stopAudio(chargeSFX, 0.1f, 0);
            }
            if (!chargeSFX.isPlaying && KickForce < MaxKickForce)
            {
                audioManager.playAudio(chargeSFX, AudioManager.SFX.Player_Charge, 0);
            }

        }
        // QDown records that charging happened, so the kick fires once per press.
        if (QDown == true && !Input.GetMouseButton(1))
        {
            Collider[] hittedCollider = Physics.OverlapSphere(transform.position, KickSphereRadius, SphereLayer);
            audioManager.stopAudio(chargeSFX, 0.1f, 0);
            if (hittedCollider.Length > 0)
            {
                foreach (Collider coll in hittedCollider)
                {
                    // The impulse points from the player to each collider's position and its size
                    // is KickForce.
                    Vector3 Direction = (coll.transform.position - transform.position).normalized;
                    coll.GetComponent<Rigidbody>().AddForce(Direction * KickForce, ForceMode.Impulse);
                }
                audioManager.playAudio(KickSFX, AudioManager.SFX.Player_Kick, 0);
                              
                onKickHit(KickForce);
            }
            else if (hittedCollider.Length == 0)
            {                
                // With nothing in range, listeners get the radius and mask rather than a force.
                onKick(KickSphereRadius, SphereLayer);
                audioManager.playAudio(deChargeSFX, AudioManager.SFX.Player_DeCharge, 0);
            }           
            // The reset makes the next charge start from MinKickForce.
            KickForce = MinKickForce;
            QDown = false;
        }
    }
}
