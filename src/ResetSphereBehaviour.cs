using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger zone that gradually drains the strength of spheres inside it, once every
/// cooldownInterval seconds.
/// </summary>
public class ResetSphereBehaviour : MonoBehaviour
{
    [HideInInspector]
    public List<BehaviourBase> collidedSpheres = new List<BehaviourBase>();
    List<BehaviourBase> spheresToDelete = new List<BehaviourBase>();


    BehaviourBase collidedBehaviour;

    public float cooldownInterval;
    float timer;
    float lastStayTime = -1f;

    //Sets the amount the sphere decreases its behaviour when it enters this trigger zone
    public float decreaseStrengthAmount;
    private void OnTriggerEnter(Collider other)
    {
        //get behaviour component to make sure only sphereobjects can enter
        if (other.GetComponent<BehaviourBase>() != null)
        {
            collidedBehaviour = other.GetComponent<BehaviourBase>();

            //Mark the sphere as being in the reset pool
            collidedBehaviour.inResetPool = true;
        }


        //don't add the sphere to the list if it already exists, nor anything that is no sphere
        if (other.GetComponent<BehaviourBase>() == null || collidedSpheres.Contains(collidedBehaviour))
        {
            return;
        }
        else
        {
            collidedSpheres.Add(collidedBehaviour);
        }

    }

    //reset the sphere for as long as it stays in the trigger
    private void OnTriggerStay(Collider other)
    {
        // The shared timer advances once per physics step, however many colliders stay inside.
        if (lastStayTime == Time.time)
        {
            return;
        }
        lastStayTime = Time.time;
        timer += Time.deltaTime;
        if (timer > cooldownInterval)
        {
            isResetting();
            timer = 0;
        }
    }

    /// <summary>
    /// Releases the sphere that left, and drops spheres that were destroyed meanwhile.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        foreach (var sphereObj in collidedSpheres)
        {
            if (sphereObj != null && sphereObj.gameObject != other.gameObject)
            {
                continue;
            }
            if (sphereObj != null)
            {

                //switch off reset
                sphereObj.inResetPool = false;
            }
            spheresToDelete.Add(sphereObj);

        }

        //deleting for loop is needed because you are not able to delete while iterating over a list. Thus elements will be stored inside a different list to be deleted
        foreach (var sphereObj in spheresToDelete)
        {
            collidedSpheres.Remove(sphereObj);
        }
        spheresToDelete.Clear();

    }

    /// <summary>
    /// Sets inResetPool again on each pass, which blocks behaviours and strength growth, and
    /// records this zone as the checkpoint.
    /// </summary>
    void isResetting()
    {
        foreach (var sphereObj in collidedSpheres)
        {
            if (sphereObj != null)
            {
                //gradually reset the behaviour
                float decreaseStrength;

                //if there is no amount set to decreaseStrength, it will decrease the sphere's behaviour by its strength increase
                if (decreaseStrengthAmount == 0)
                {
                    decreaseStrength = sphereObj.strengthIncrease;
                }
                else
                {
                    decreaseStrength = decreaseStrengthAmount;
                }

                //decrease the sphere's behaviour
                sphereObj.DecreaseBehaviour(decreaseStrength);

                sphereObj.inResetPool = true;
                sphereObj.lastCheckpoint = gameObject;
            }
        }
    }
}
