/*
 * Condition that starts behaviour on a fixed interval. It also raises and triggers it after the
 * sphere has stayed tethered outside a geysir long enough. Touching a geysir drops the strength to
 * zero.
 */
using UnityEngine;

public class GeysirCondition : ConditionBase
{
    BehaviourBase thisBehaviour;


    public float lastGeysirInterval;
    float geysirTimer;
    bool inGeysir;

    //Interval of how often the Behaviour is called;
    public float callBehaviourInterval;

    private void Start()
    {
        thisBehaviour = GetComponent<BehaviourBase>();
        //setting interval to 0.1f if the value is 0 or negative
        if (callBehaviourInterval <= 0)
        {
            callBehaviourInterval = 0.1f;
        }
        // This repeats from the start, whether or not the sphere is tethered.
        InvokeRepeating("CallBehaviour", 0, callBehaviourInterval);
    }

    public override void Update()
    {
        base.Update();
        CheckGeysir();
    }

    void CheckGeysir()
    {
        // The timer runs only while this object is the attached one.
        if (TetherManager != null && TetherManager.AttachedObject == gameObject)
        {
            if (!inGeysir)
            {
                geysirTimer += Time.deltaTime;

                // With lastGeysirInterval at 3, three seconds spent tethered and out of a geysir
                // raise the strength one step and run the behaviour, then the count restarts.
                if (geysirTimer >= lastGeysirInterval)
                {
                    increaseBehaviour();
                    callBehaviour();

                    geysirTimer = 0;

                }
            }
            else if(inGeysir)
            {
                // While inside a geysir the timer is held at zero, so the interval counts again
                // from exit.
                geysirTimer = 0;
            }
        }
    }

    void CallBehaviour()
    {
        if (callBehaviour != null)
        {
            callBehaviour();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Geysir")
        {
            // The whole current strength is passed, so the strength drops to zero on contact.
            thisBehaviour.DecreaseBehaviour(thisBehaviour.currentBehaviourStrength);
            inGeysir = true;
        }
    }
    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "Geysir")
        {
            inGeysir = false;
        }
    }
}
