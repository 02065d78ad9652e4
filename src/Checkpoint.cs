using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A checkpoint that lights up once reached, remembers the spheres it has collected and can put
/// them back on their halo spots with T.
/// </summary>
public class CheckPoint : MonoBehaviour
{
    private bool Active; //whether the checkpoint has been unlocked or not
    public bool Occupied; //whether the player is standing in the circle
    public bool IgnoreInput;
    private bool TDown; //whether T was held at the last physics step
    /// <summary>
    /// Adds list of game objects that are to be respawned upon ResetSpheres()
    /// </summary>
    private List<GameObject> RegisteredSpheres = new List<GameObject>(); 
    private RespawnPositions respawnPositions; //Holds the Halo spheres
    /// <summary>
    /// Play sound on checkpoint activated
    /// </summary>

    [SerializeField] bool playSFX = true;

    /// <summary>
    /// Change material lerp time
    /// </summary>
    [SerializeField] private float lerpDuration;
    [SerializeField] private float lerpSpeed;
    private float lerp = 0.0f;

    [SerializeField] Material ActivationMaterial, ActiveMaterial;
    [SerializeField] ParticleSystem ActiveParticle;

    [SerializeField] AudioSource activateSFX;
    AudioManager audioManager;

    private void Start()
    {
        respawnPositions = transform.GetComponentInChildren<RespawnPositions>();
    }

    public void Activate()
    {
        // Activate runs only once; a second call would try to destroy the missing Trigger child.
        if (Active) { return; }
        Active = true;
        // The child named "Trigger" is removed, so reaching the checkpoint again does nothing.
        Destroy(transform.Find("Trigger").gameObject);

        // The audio manager is looked up only when sound is wanted; with playSFX off it stays null
        // and the sound below is skipped.
        if(audioManager == null && playSFX)
        {
            audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();
        }

        // Every direct child of "Mesh" needs a MeshRenderer.
        foreach(Transform mesh in transform.Find("Mesh").gameObject.transform)
        {
            mesh.GetComponent<MeshRenderer>().material = ActivationMaterial;
        }

        StartCoroutine("activation");
    }

    /// <summary>
    /// Lerps activation material onto the checkpoints and then selects the selected material.
    /// </summary>
    /// <returns></returns>
    IEnumerator activation()
    {
        float t = 0;
        while (t < lerpDuration)
        {
            t += Time.deltaTime;
            // lerp keeps growing at lerpSpeed per second, e.g. 2 for 0.5 s reaches 1; it is a
            // global shader value, so all materials using _lerpValue see it.
            lerp += Time.deltaTime * lerpSpeed;
            if (t > lerpDuration)
            {
                t = lerpDuration;
            }

            Shader.SetGlobalFloat("_lerpValue", lerp);
            yield return null;
        }

        foreach (Transform mesh in transform.Find("Mesh").gameObject.transform)
        {
            mesh.GetComponent<MeshRenderer>().material = ActiveMaterial;
        }

        // Reset after the material swap so the next checkpoint starts its fade from 0.
        lerp = 0;
        if (audioManager != null)
        {
            audioManager.playAudio(activateSFX, AudioManager.SFX.Playground_Checkpoint, 3);
        }
        ActiveParticle.Play();
    }

    /// <summary>
    /// Checks if checkpoint has been unlocked or if the player is standing in the circle
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (!Active)
        {
            return;
        }
            
       
        // IgnoreInput stops the T press that just respawned the player here from also resetting
        // the spheres in the same step. T is read as held, since a physics step can miss the
        // frame of the key-down, and TDown lets a press count once.
        if (!IgnoreInput && Occupied && Input.GetKey(KeyCode.T) && !TDown)
        {
            RespawnSpheres(); //respawns the objects within the registered sphere's list.
        }
        TDown = Input.GetKey(KeyCode.T);

        // Cleared after one stay call, so it only suppresses a single frame.
        if (IgnoreInput)
        {
            IgnoreInput = false;
        }

    }

    /// <summary>
    /// checks if player or respawnable object has entered the checkpoint
    /// register the player or object within the checkpoint
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!Active)
        {
            return;
        }
            
        // The player and spheres are told apart by layer, not by name.
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Occupied = true;
            RespawnManager.Instance.RegisterCheckpoint(this, other.gameObject);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Sphere"))
        {
            RegisterSphere(other.gameObject);
            RespawnManager.Instance.RegisterCheckpoint(this, other.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!Active)
        {
            return;
        }
            
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Occupied = false;
        }
    }

    /// <summary>
    /// Respawn the spheres within the checkpoint
    /// </summary>
    public void RespawnSpheres()
    {
        if (RegisteredSpheres.Count == 0)
        {
            return;
        }

        //for each sphere within the list, reset its position and fully reset it's physics and behaviour components
        foreach (GameObject item in RegisteredSpheres)
        {
            if (item.layer == LayerMask.NameToLayer("Sphere"))
            {
                item.transform.position = respawnPositions.GetRespawnPosition(item); //get respawn position from the object based on it's index with the respawn positions list in the element
                BehaviourBase element = item.GetComponent<BehaviourBase>();
                if (element != null)
                {
                    element.FullReset();
                }
                else
                {
                    //if the object does not have any behaviours, reset it's velocity only
                    item.GetComponent<Rigidbody>().velocity = Vector3.zero;
                }
            }
        }
    }

    /// <summary>
    /// Register the objects within the checkpoint
    /// </summary>
    /// <param name="sphere"></param>
    public void RegisterSphere(GameObject sphere)
    {
        //Turn the respawnable object visible & Register the object within the spawn and respawnableobject list in the element
        if (!RegisteredSpheres.Contains(sphere.gameObject))
        {
            RegisteredSpheres.Add(sphere.gameObject);
            respawnPositions.AddRespawnObject(sphere);
            RespawnManager.Instance.RegisterCheckpoint(this, sphere.gameObject);
        }
    }

    public void RemoveSphere ( GameObject sphere)
    {
        // Remove does nothing for spheres that were never registered.
        RegisteredSpheres.Remove(sphere);
        respawnPositions.RemoveSpawnObject(sphere);
    }

}
