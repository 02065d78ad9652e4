using UnityEngine;

public class ScreenManager : MonoBehaviour
{
    public GameObject[] Screens;

    bool paused;
    // Start is called before the first frame update
    void Start()
    {
        ResetScreens();
        Screens[0].SetActive(true);
        ScreenFunctions(Screens[0]);
    }

    public void ChangeScreen(int index)
    {
        ResetScreens();
        Screens[index].SetActive(true);
        ScreenFunctions(Screens[index]);

    }

    void ScreenFunctions(GameObject screen)
    {
        // Behaviour is chosen by the GameObject name, so renaming a screen in the scene silently
        // removes its effect.
        switch (screen.name)
        {
            case "Menu":
                Time.timeScale = 0f;
                AudioListener.pause = true;
                paused = false;
                break;
            case "Game":
                AudioListener.pause = false;
                Time.timeScale = 1;
                paused = false;
                break;
            case "Pause":
                // The paused flag toggles on every visit to the Pause screen, so the first visit
                // pauses and the second resumes; Menu and Game clear it.
                if (!paused)
                {
                    AudioListener.pause = true;
                    Time.timeScale = 0f;
                }
                else if(paused)
                {
                    Time.timeScale = 1;
                    screen.SetActive(false);
                    AudioListener.pause = false;
                    // Resuming assumes Screens[1] is the game screen.
                    Screens[1].SetActive(true);

                }
                paused = !paused;
                break;
        }
    }

    void ResetScreens()
    {
        foreach (GameObject screen in Screens)
        {
            screen.SetActive(false);
        }
    }
}
