using UnityEngine;

/// <summary>
/// Wires a sphere's condition to its behaviour so neither component needs a reference to the other.
/// </summary>
public class ExecuteBehaviour : MonoBehaviour
{
    BehaviourBase thisBehaviour;
    ConditionBase thisCondition;
    /// <summary>
    /// Subscribes only when both components are on the same GameObject; otherwise the delegates
    /// stay empty.
    /// </summary>
    private void Start()
    {
        if(thisBehaviour == null)
        {
            thisBehaviour = GetComponent<BehaviourBase>();
        }
        if(thisCondition == null)
        {
            thisCondition = GetComponent<ConditionBase>();
        }
        if(thisCondition != null && thisBehaviour != null)
        {
            //add the behaviour to the delegates on the condition, so that it doesn't need a reference to it
            //if a condition has been added it will subscribe to the BehaviourDelegate and BehaviourIncreaseDelegate
            //which simply activates the function Behaviour and IncreaseBehaviour from the BehaviourBase script

            thisCondition.callBehaviour += StartBehaviour;
            thisCondition.increaseBehaviour += EditBehaviour;
        }
    }
    void StartBehaviour()
    {
        if (!thisBehaviour.inResetPool)
        {
            thisBehaviour.Behaviour();
        }
    }

    /// <summary>
    /// Strength grows only while this sphere is the attached tether target and is not inside a
    /// reset zone.
    /// </summary>
    void EditBehaviour()
    {
        bool notInReset = !thisBehaviour.inResetPool;
        bool isAttached = (TetherManager.Instance.AttachedObject == gameObject && TetherManager.Instance.IsAttached);

        if (notInReset && isAttached)
        {
            thisBehaviour.IncreaseBehaviour();


        }
    }
}
