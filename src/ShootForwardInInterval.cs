/*
 * Drives a stomper that waits a random time, is flung toward the ground below it, and on touching
 * any trigger freezes, spawns dust and a sound, then is pushed back up for a random time. Start
 * casts a ray down to the ground layers to fix the offset used for both pushes. Update counts the
 * wait, and the shot, movingBack and timer flags hand control between Update, OnTriggerEnter and
 * MoveBack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShootForwardInInterval : MonoBehaviour
{
    public float shootIntervalMax = 2.0f;
    public float backIntervalMax = 1.0f;

    float shootInterval;
    float timer;

    public float shootSpeed;

    float backInterval;
    Vector3 shootEndPoint;

    bool movingBack;
    bool shot;

    Rigidbody thisRb;
    Vector3 hitP;

    public ParticleSystem stompParticle;
    [SerializeField] LayerMask GroundLayers;

    [SerializeField] AudioSource stomperSFX;

    AudioManager audioManager;

    // Start is called before the first frame update
    void Start()
    {
        thisRb = GetComponent<Rigidbody>();
        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();

        RaycastHit hit;
        Ray downRay = new Ray(transform.position, -transform.up * 200);

        Debug.DrawRay(downRay.origin, downRay.direction, Color.blue, 5.0f);

        if (Physics.Raycast(transform.position, -transform.up * 500, out hit, 500, GroundLayers))
        {
            // The offset is not normalized, so a stomper 10 units up is pushed twice as hard as
            // one 5 units up.
            shootEndPoint = hit.point - transform.position;
            shootInterval = Random.Range(0.5f, shootIntervalMax);
            hitP = hit.point;
        }
    }

    private void Update()
    {
        // The timer only grows while idle; after a shot it stays at 0 until a trigger clears shot.
        if (!movingBack && !shot)
        {
            timer += Time.deltaTime;
        }

        if (timer >= shootInterval && !movingBack)
        {
            ShootForward();
            timer = 0;
            shot = true;
        }
    }

    void ShootForward()
    {
        thisRb.AddForce(shootEndPoint * shootSpeed, ForceMode.Impulse);
    }

    IEnumerator MoveBack()
    {
        // Unfreezes only the Y position for the return, while the rest stays frozen.
        thisRb.constraints = ~RigidbodyConstraints.FreezePositionY;
        thisRb.AddForce(-shootEndPoint * shootSpeed, ForceMode.Impulse);
        yield return new WaitForSeconds(backInterval);
        thisRb.velocity = Vector3.zero;
        movingBack = false;
        StopCoroutine("MoveBack");
    }

    private void OnTriggerEnter(Collider other)
    {
        movingBack = true;
        backInterval = Random.Range(0.5f, backIntervalMax);
        timer = 0;
        thisRb.constraints = RigidbodyConstraints.FreezeAll;
        shot = false;
        thisRb.velocity = Vector3.zero;
        ParticleSystem tempParticle = Instantiate(stompParticle);
        tempParticle.transform.position = hitP + new Vector3(0, 1, 0);
        var main = tempParticle.main;
        main.stopAction = ParticleSystemStopAction.Destroy;
        tempParticle.Play();

        // Skips the sound while the previous stomp is still playing.
        if (!stomperSFX.isPlaying)
        {
            audioManager.playAudio(stomperSFX, AudioManager.SFX.Playground_Stomp, 3);
        }

            stompParticle.Play();
        StartCoroutine("MoveBack");
    }
}
