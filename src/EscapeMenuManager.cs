using UnityEngine;
using UnityEngine.SceneManagement;

public class EscapeMenuManager : MonoBehaviour
{
    bool Active;

    [SerializeField]
    private GameObject EscapeMenu;
    [SerializeField]
    private GameObject OptionsMenu;
    [SerializeField]
    private GameObject ControllsMenu;

    // Update is called once per frame
    private void Update()
    {
        // ESC either opens the menu, or closes it from the top level, or from a submenu returns to
        // the escape menu without resuming.
        if (Input.GetKeyDown(KeyCode.Escape)) //Wenn wir ESC drücken OPEN/CLOSE
        {
            if (Active == false) //Wenn Active == false öffnen wir 
            {
                OpenMenu();
            }
            else if (Active == true) //Is Active true dann schließen wir
            {
                if (OptionsMenu.activeInHierarchy == false && ControllsMenu.activeInHierarchy == false) //Check if we are in the Options or the Controll Menu
                {
                    CloseMenu(); //if not we close
                }
                else
                {
                    OptionsMenu.SetActive(false);//if yes we turn of that Menu and Set the Escape menu to active so we are back in the Main Menu
                    ControllsMenu.SetActive(false);
                    EscapeMenu.SetActive(true);
                }
            }
        }
    }

    private void OpenMenu() //Methode zum Öffnen des Menüs
    {
        Cursor.visible = true; //Mauszeiger muss nach dem Öffnen visible sein
        Cursor.lockState = CursorLockMode.None; //Mauszeiger muss auch nicht mehr im Bildschirm gespeert sein
        Active = true; //jetzt ist das Menu auch offen 
        EscapeMenu.SetActive(true); //Menu wird geöffnet
        // Pausing uses only timeScale, so Update-based input and unscaled timers keep running.
        Time.timeScale = 0; //die Zeit wird angehalten
    }

    public void CloseMenu() //Methode zum Schließen des Menüs, dies wird von außen ausgelöst mit dem Close Button
    {
        Active = false; //jetzt ist das Menu aus
        EscapeMenu.SetActive(false); //Menu wird geschlossen
        Cursor.visible = false; //Mauszeiger muss auch wieder ausgeblendet werden
        Cursor.lockState = CursorLockMode.Locked; //Die Mouse muss wieder in der Mitte des Bildschirms gelocked werden
        Time.timeScale = 1; //die Zeit lauft wieder da wir wieder am Spielen sind
    }
    public void ReturnToMenu()
    {
        Time.timeScale = 1;
        // Unpauses first because timeScale carries over into the loaded scene.
        SceneManager.LoadScene(1);
    }
}
