/*
 * Base for conditions: subclasses invoke the two actions, which other components fill in, and
 * Update lazily finds the tether manager.
 */
using UnityEngine;
using System;

public class ConditionBase : MonoBehaviour
{
    [HideInInspector]
    public Action callBehaviour;
    [HideInInspector]
    public Action increaseBehaviour;

    [HideInInspector]
    public TetherManager TetherManager;

    public virtual void Update()
    {
        if (TetherManager == null)
        {
            TetherManager = FindObjectOfType<TetherManager>();
        }
    }
}
