using UnityEngine;

/// <summary>
/// Shows a level overview camera while the player is inside; space sends the player to the target
/// checkpoint, any key closes the camera.
/// </summary>
public class BurrowStation : MonoBehaviour
{
    [SerializeField] private GameObject LevelCamera; // Camera goes here
    [SerializeField]
    private float InputIgnoreInterval = 1.0f; //How long to wait before camera deactivates.
    private float InputIgnoreTimer; //For internal calculation
    [SerializeField] private CheckPoint TargetCheckPoint; //Which checkpoint to send player to
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.name != "Player")
        {
            return;
        }
        
        // Activate spotlight camera for the level
        LevelCamera.SetActive(true);
        // Keys pressed during this time do not close the camera, so the key that walked the player
        // in does not dismiss it at once.
        InputIgnoreTimer = InputIgnoreInterval;
    }

    private void FixedUpdate()
    {
        //once camera is being showed
        if(InputIgnoreTimer > 0)
        {
            InputIgnoreTimer -= Time.deltaTime;
        }

        // Space is checked before the close test, so the same press both respawns the player and
        // can close the camera.
        if(LevelCamera.activeInHierarchy && Input.GetKey(KeyCode.Space) && TargetCheckPoint != null)
        {
            // Respawn player at checkPoint
            GameObject Player = GameObject.FindGameObjectWithTag("Player");
            Player.GetComponent<PlayerJump>().DontJump();
            // The target is registered first so Respawn moves the player there and not to the last
            // visited checkpoint.
            RespawnManager.Instance.RegisterCheckpoint(TargetCheckPoint, Player);
            RespawnManager.Instance.Respawn(Player);
        }

        if(LevelCamera.activeInHierarchy && Input.anyKey && InputIgnoreTimer <= 0)
        {
            LevelCamera.SetActive(false);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name != "Player")
        {
            return;
        }
        
        LevelCamera.SetActive(false);
    }
}
