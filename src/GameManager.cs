/*
 * Respawns the player at the point picked in a dropdown and toggles the controls text; both
 * methods are public so UI events can call them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public List<GameObject> PlayerRespawnPositions= new List<GameObject>();
    public Respawn playerRespawn;
    private TetherManager tetherManager;
    public TMP_Dropdown playerRespawnDropdown;

    public TMP_Text controlText;
    private void Start()
    {
        tetherManager = FindObjectOfType<TetherManager>();
    }
    public void RespawnPlayer()
    {
        Debug.Log(playerRespawnDropdown.value);
        // The dropdown options must line up with the list: value 2 takes element 2, and a value
        // past the end throws. Respawn only uses Obj in its ByObj mode.
        playerRespawn.Obj = PlayerRespawnPositions[playerRespawnDropdown.value];

        if(tetherManager != null && tetherManager.AttachedObject != null)
        {
            tetherManager.Detatch();
        }

        playerRespawn.RespawnObj();
    }
    public void ShowControls()
    {
        if(controlText.gameObject.activeInHierarchy)
        {
            controlText.gameObject.SetActive(false);
        }
        else
        {
            controlText.gameObject.SetActive(true);
        }
    }

}
