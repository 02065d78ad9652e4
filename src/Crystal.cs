/*
 * Lets the player pick up this crystal when in the Player form, within InteractDistance and not
 * already carrying one. PickupCrystal receives this GameObject, which Altar later takes back
 * through DropCrystal and destroys.
 */
using UnityEngine;

public class Crystal : MonoBehaviour
{
    public float InteractDistance;
    private Player PlayerRef;

    void Start()
    {
        PlayerRef = GameObject.Find("Player").GetComponent<Player>();
    }

    void Update()
    {
        float distancemagnitude = (PlayerRef.transform.position - transform.position).magnitude;
        if (PlayerRef.Form == PlayerForm.Player)
        {
            if (distancemagnitude <= InteractDistance)
            {
                if (PlayerRef.CarriesCrystal())
                {
                    Debug.Log("Already carrying a crystal");
                    return;
                }

                PlayerRef.PickupCrystal(gameObject);
                Debug.Log("picked up crystal");
            }
        }
    }
}
