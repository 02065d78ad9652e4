/*
 * Base component for a sphere. It holds a strength value that conditions raise in steps and that
 * reset logic lowers. Subclasses override Behaviour to act on that strength. Update looks up the
 * tether manager and the player's rigidbody. On each physics step, FixedUpdate pulls the player
 * toward this sphere while the manager reports this object as attached.
 */
using UnityEngine;

public class BehaviourBase : MonoBehaviour
{
    public float currentBehaviourStrength;
    public float strengthIncrease;
    public float maxStrength;
    Rigidbody sphereRb;

    //Add force for when player is connected to the sphere
    public float additionalForceOnPlayer;

    [HideInInspector]
    public GameObject lastCheckpoint;
    [HideInInspector]
    public bool inResetPool;
    Rigidbody playerRb;
    [HideInInspector]
    public TetherManager TetherManager;

    public virtual void Start()
    {
        sphereRb = GetComponent<Rigidbody>();

    }

    public virtual void Update()
    {
        if (TetherManager == null)
        {
            // The lookups repeat every frame until they succeed, so scene objects that appear
            // later are still picked up.
            TetherManager = FindObjectOfType<TetherManager>();
        }
        if(playerRb == null)
        {
            playerRb = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>();
        }
    }

    public virtual void FixedUpdate()
    {
        //for when the player is attached with the sphere
        bool foundTetherManager = false;
        if (TetherManager != null)
        {
            if (TetherManager.AttachedObject == gameObject)
            {
                if (TetherManager.IsAttached)
                {
                    foundTetherManager = true;
                }
            }
        }
        Vector3 playerDir = Vector3.zero;
        if(playerRb != null)
        {
            playerDir = transform.position - playerRb.position;
        }

        if (foundTetherManager)
        {
            // playerDir points from the player to this sphere. Acceleration mode ignores the
            // player's mass.
            playerRb.AddForce(playerDir.normalized * additionalForceOnPlayer, ForceMode.Acceleration);
        }
        
    }

    public virtual void Behaviour()
    { }

    public virtual void IncreaseBehaviour()
    {
        // The cap is checked before adding, so the strength can pass maxStrength by up to one
        // step: with a cap of 5 and a step of 2, a strength of 4 becomes 6.
        if (currentBehaviourStrength < maxStrength)
        {
            currentBehaviourStrength += strengthIncrease;
        }
    }

    public virtual void DecreaseBehaviour(float strengthDecrease)
    {
        // Only a positive strength is lowered. FullReset passes the whole current value, so it
        // lands on exactly zero.
        if (currentBehaviourStrength > 0)
        {
            currentBehaviourStrength -= strengthDecrease;
        }
    }

    public void FullReset()
    {
        sphereRb.velocity = Vector3.zero;
        DecreaseBehaviour(currentBehaviourStrength);
    }
}
