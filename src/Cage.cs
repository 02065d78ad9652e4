/*
 * Waits until the player is at least EscapeDistance from the cage, then counts Wave0Delay seconds.
 * It then asks WaveManager for the next wave and removes this component, so this happens once.
 */
using UnityEngine;

public class Cage : MonoBehaviour
{
    public float Wave0Delay;
    public float EscapeDistance;
    private float Wave0Timer;
    private bool PlayerGotOut;

    void Update()
    {
        if (!PlayerGotOut)
        {
            if ((this.transform.position - GameManager.PlayerRef.transform.position).magnitude >= EscapeDistance)
            {
                PlayerGotOut = true;
            }
        }
        else
        {
            Wave0Timer += Time.deltaTime;
            if (Wave0Timer >= Wave0Delay)
            {
                WaveManager.Instance.InitSpawnNextWave();
                Destroy(this);
            }
        }
    }
}
