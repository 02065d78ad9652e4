/*
 * Adds frame time on each Timer call; when interval is reached it sets stopTimer and restarts from
 * zero.
 */
using UnityEngine;

public class HasTimer : MonoBehaviour
{
    [HideInInspector]
    public bool stopTimer;
    public float timer;

    public void Timer(float interval)
    {
        timer += Time.deltaTime;
        if (timer >= interval)
        {
            stopTimer = true;
            timer = 0;
        }
    }
}
