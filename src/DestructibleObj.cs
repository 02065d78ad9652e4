/*
 * Turns a trigger object into a breakable one. When a body moving faster than
 * minVelocityForDestruction enters, the object plays a particle effect and a bang sound. It then
 * grows toward destructSize for explosionEffektSpeed seconds, and after a short wait it spawns
 * random pieces. The pieces go to onDestruct listeners, and the object can ask SphereSpawner for a
 * sphere. Scale and the breaking flag are reset before the object is deactivated, so it can break
 * again if re-enabled. A slow body turns the collider solid until something leaves the trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class DestructibleObj : MonoBehaviour
{
    public float minVelocityForDestruction;

    public GameObject[] piecesOnDestruction;
    public float piecesToInstantiate;
    Vector3 offset;
    /// <summary>
    /// Pieces are scattered by random offsets between minOffset, which is never assigned and so
    /// stays 0, and this value on each axis.
    /// </summary>
    float maxOffset = 0.3f;
    float minOffset;

    Rigidbody rb;
    BoxCollider MyCollider;
    List<GameObject> objectsToDestroy = new List<GameObject>();
    public bool destoyThisObject = true;

    public static System.Action<List<GameObject>, GameObject, bool, bool> onDestruct;

    SphereSpawner thisSpawn;
    public bool respawnOnDestruct;
    public bool spawnSphereOnDestruct;

    public Vector3 destructSize;
    Vector3 defaultScale;
    public float explosionEffektSpeed;

    [SerializeField] AudioSource bangFX;
    AudioManager audioManager;

    [SerializeField] ParticleSystem explodeParticle;
    ParticleSystem instance;
    bool breaking;
    
    // Start is called before the first frame update
    void Start()
    {
        MyCollider = GetComponent<BoxCollider>();

        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();
        defaultScale = transform.localScale;

        thisSpawn = GetComponent<SphereSpawner>();
    }

    /// <summary>
    /// rb keeps the last rigidbody seen, so a later entrant without a Rigidbody is tested against
    /// that earlier body's speed. While the object is breaking, nothing else can break it again.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (breaking)
        {
            return;
        }

        if(other.gameObject.GetComponent<Rigidbody>())
        {
            rb = other.gameObject.GetComponent<Rigidbody>();
        }

        if (rb != null)
        {
            if (rb.velocity.magnitude > minVelocityForDestruction)
            {
                breaking = true;
                instance = Instantiate(explodeParticle);
                instance.transform.position = transform.position;
                instance.Play();
                StartCoroutine("increaseSize");
            }
            else
            {
                // A body too slow to break the object meets a solid collider instead;
                // OnTriggerExit switches it back to a trigger.
                MyCollider.isTrigger = false;
            }
        }
    }

    

    IEnumerator increaseSize()
	{
        audioManager.playAudio(bangFX, AudioManager.SFX.Playground_Pinata_Bang, (int)SFXMixerChannels.environment);

        float t = 0;
		while (t < explosionEffektSpeed)
		{
			t += Time.deltaTime;
			if (t > explosionEffektSpeed)
			{
				t = explosionEffektSpeed;
			}
			// Each frame moves the scale 5·deltaTime of the remaining gap toward destructSize, so
			// growth eases out; the loop ends by elapsed time, not by reaching destructSize.
			transform.localScale = Vector3.Lerp(transform.localScale, destructSize, 5f * Time.deltaTime);
			yield return null;
		}

		StopCoroutine("increaseSize");
		StartCoroutine("waitForDestroy");
	}

	IEnumerator waitForDestroy()
	{
		yield return new WaitForSeconds(0.05f);

        // piecesToInstantiate is a float, so a fractional count rounds up: 2.5 gives three pieces.
        for (int i = 0; i < piecesToInstantiate; i++)
        {
            // offset is updated only after each piece, so the first piece of the first break
            // spawns exactly at the object's position.
            GameObject g = Instantiate(piecesOnDestruction[Random.Range(0, piecesOnDestruction.Length)], transform.position + offset, Quaternion.identity);
            offset = new Vector3(Random.Range(minOffset, maxOffset), Random.Range(minOffset, maxOffset), Random.Range(minOffset, maxOffset));

            objectsToDestroy.Add(g);
        }

        // Listeners receive the spawned pieces, this object, and the respawn and destroy flags,
        // and decide what to do with them.
        onDestruct.Invoke(objectsToDestroy, gameObject, respawnOnDestruct, destoyThisObject);

        if (thisSpawn != null)
        {
            thisSpawn.SpawnSphere(spawnSphereOnDestruct, gameObject);
        }

        transform.localScale = defaultScale;
        breaking = false;
        gameObject.SetActive(false);
		StopCoroutine("waitForDestroy");
    }

    void OnTriggerExit(Collider other)
    {
        MyCollider.isTrigger = true;
    }

}
