/*
 * Raises the static triggerLookAt event when this component is disabled; AddLookAt subscribes to
 * it.
 */
using UnityEngine;

public class LookAtTrigger : MonoBehaviour
{
    public static System.Action triggerLookAt;
    
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnDisable()
    {
        triggerLookAt.Invoke();
    }
}
