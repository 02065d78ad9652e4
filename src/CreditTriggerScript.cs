/*
 * Hides creditStuff at start and shows it when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class CreditTriggerScript : MonoBehaviour
{
    public GameObject creditStuff;
    private void Start()
    {
        creditStuff.SetActive(false);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            creditStuff.SetActive(true);
        }
    }
}
