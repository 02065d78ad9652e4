using UnityEngine;

/// <summary>
/// Grows the behaviour when the player stays still for hasNotMovedInterval seconds while tethered
/// to this sphere.
/// </summary>
public class IdleCondition : ConditionBase
{
    PlayerMovement Player;

    //Interval determining if the player is AFK

    public float hasNotMovedInterval;
    float idleTimer;


    //Interval of how often the Behaviour is called;
    public float callBehaviourInterval;

    private void Start()
    {     
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
        //setting interval to 0.1f if the value is 0 or negative
        if (callBehaviourInterval <= 0)
        {
            callBehaviourInterval = 0.1f;
        }
        // The interval is fixed at Start; later inspector changes do not reschedule the calls.
        InvokeRepeating("CallBehaviour", 0, callBehaviourInterval);
    }

    public override void Update()
    {
        base.Update();
        CheckIdle();
    }
    void CheckIdle()
    {
        if (TetherManager != null && TetherManager.AttachedObject == gameObject)
        {
            if (!Player.isMoving)
            {
                idleTimer += Time.deltaTime;

                if (idleTimer >= hasNotMovedInterval)
                {
                    increaseBehaviour();
                    callBehaviour();

                    idleTimer = 0;

                }
            }
            else if (Player.isMoving)
            {
                idleTimer = 0;
            }
        }
    }

    /// <summary>
    /// Unlike GeysirCondition, this method has no null check, so it needs a subscriber before the
    /// first invoke.
    /// </summary>
    void CallBehaviour()
    {
        callBehaviour();
    }
}
