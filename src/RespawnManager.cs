/*
 * Keeps a single manager that maps the player and spheres to the checkpoint they return to and
 * moves them there on request. CheckPoint triggers and other callers update the map through
 * RegisterCheckpoint. Pressing T away from the player's checkpoint starts the burrow effect, and
 * when that effect raises endBurrow, RespawnPlayer sends the player back. Respawn fires
 * RespawnEvent, teleports the object, stops its motion and then resets the burrow state or the
 * sphere's behaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RespawnManager : MonoBehaviour
{
    public static RespawnManager Instance;
    public bool respawning;
    
    [SerializeField]
    private CheckPoint StartCheckPoint; // First Checkpoint
    
    private GameObject Player;  // Stores the Player
    private bool TDown;
    private Dictionary<GameObject, CheckPoint> RespawnTargets = new Dictionary<GameObject, CheckPoint>(); // Ties Each object to a specific respawn checkpoint
    
    public UnityEvent RespawnEvent;
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A second copy destroys itself, though the rest of Awake still runs; Activate returns
            // at once for a checkpoint that is already active.
            Destroy(gameObject);
        }

        if (RespawnEvent == null)
            RespawnEvent = new UnityEvent();
            
        StartCheckPoint.Activate();
    }

    private void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        // Seeds the player's entry so FixedUpdate finds a checkpoint; later registrations
        // overwrite it.
        RespawnTargets.Add(Player, StartCheckPoint);
        BurrowEffect.endBurrow += RespawnPlayer;
    }

    void OnDestroy()
    {
        BurrowEffect.endBurrow -= RespawnPlayer;
    }

    private void FixedUpdate()
    {
        CheckPoint checkpoint;
        RespawnTargets.TryGetValue(Player, out checkpoint);
        // The T key must be released before another respawn can start.
        if (!Input.GetKey(KeyCode.T) && TDown)
        {
            TDown = false;
        }

        // T away from the checkpoint sinks the player; Respawn follows when the burrow ends.
        if (Input.GetKey(KeyCode.T) && !TDown && !checkpoint.Occupied && !respawning)
        {
            // TDown latches the press so holding T starts one burrow, and IgnoreInput stops the
            // checkpoint from also treating the same press as a sphere reset.
            TDown = true;
            checkpoint.IgnoreInput = true;
            respawning = true;
            BurrowEffect.playBurrow();
        }
    }

    void RespawnPlayer()
    {
        Respawn(Player);
    }

    /// <summary>
    /// Registers objects to which checkpoints they're located at
    /// </summary>
    public void RegisterCheckpoint(CheckPoint checkPoint, GameObject spawnObject)
    {
        if(RespawnTargets.ContainsKey(spawnObject))
        {
            RespawnTargets[spawnObject] = checkPoint;
        }
        else
        {
            RespawnTargets.Add(spawnObject, checkPoint);
        }
    }

    /// <summary>
    /// Respawns objects at their last respawn checkpoint
    /// </summary>
    public void Respawn(GameObject obj)
    {
        if(!RespawnTargets.ContainsKey(obj))
        {
            // Objects that were never registered are sent back by their SpawnSphereInfo if they
            // have one, and no event fires.
            var j = obj.GetComponent<SpawnSphereInfo>();
            if(j != null)
            {
                j.ReturnToOrigin();
            }
            return;
        }

        RespawnEvent.Invoke();
        CheckPoint TargetCheckpoint = RespawnTargets[obj];
        obj.transform.position = TargetCheckpoint.transform.position;
        obj.GetComponent<Rigidbody>().velocity = Vector3.zero;

        // The player is recognized by name and returns before the sphere branch; spheres are
        // recognized by layer.
        if (obj.name == "Player"){
            BurrowEffect.playUnBurrow(0.2f);
            FlattenOnCollision.playerIsFlat = false; // DON"T JUMP after burrowing up
            respawning = true;
            return;
        }
        else if(obj.layer == LayerMask.NameToLayer("Sphere"))
        {
            BehaviourBase behaviour = obj.GetComponent<BehaviourBase>();
            if(behaviour != null)
            {
                behaviour.FullReset();
            }
        }

            
    }

    public void CleanFromLevel(GameObject sphere)
    {
        // Drops the sphere's own target and removes it from every CheckPoint in the scene, freeing
        // its spawn slot there.
        if(RespawnTargets.ContainsKey(sphere))
        {
            RespawnTargets.Remove(sphere);
        }

        CheckPoint[] checkpoints = FindObjectsOfType<CheckPoint>();
        foreach(CheckPoint c in checkpoints)
        {
            c.RemoveSphere(sphere);
        }
    }
}
