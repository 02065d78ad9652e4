/*
 * Stores a chosen condition and behaviour, and on Awake, which also runs in the editor, makes sure
 * an ExecuteBehaviour is attached and finds a scene InspectorManager.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BehaviourManager : MonoBehaviour
{
    public enum Condition
    {
        None,
        Idle,
        Geysir
    }
    public enum Behaviour
    {
        None,
        Bounce,
        Static,
        Pull
    }
    
    public Condition condition;
    private Condition lastCondition;
    public Behaviour behaviour;
    private Behaviour lastBehaviour;
    private InspectorManager inspector;

    void Awake()
    {
        // Adds one only when missing, so repeated Awake calls don't stack duplicates.
        if(gameObject.GetComponent<ExecuteBehaviour>() == null)
        {
            gameObject.AddComponent<ExecuteBehaviour>();
        }
        // Null if the scene has no active InspectorManager.
        inspector = FindObjectOfType<InspectorManager>();
    }
    
}
