/*
 * Handles the main menu buttons. Play hands the configured scene name to the fader, Quit exits the
 * application, and each open and close pair swaps the main panel with the about or controls panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public GameObject MainPanel;
    public GameObject AboutPanel;
    public GameObject ControlPanel;

    public string levelToLoad = "Game";

    public SceneFader sceneFader;
    public void Play() {
        // Loads the level
        sceneFader.FadeTo(levelToLoad);
    }

    /// <summary>
    /// Application.Quit does nothing in the editor, so there only the log line shows that the
    /// button worked.
    /// </summary>
    public void Quit() {
        // Prints to console
        Debug.Log("Exciting...");
        // Quit the application
        Application.Quit();
    }




    public void OpenAbout() {
        AboutPanel.SetActive(true);
        MainPanel.SetActive(false);
    }
    public void CloseAbout(){
        AboutPanel.SetActive(false);
        MainPanel.SetActive(true);
    }





    public void OpenControls() {
        ControlPanel.SetActive(true);
        MainPanel.SetActive(false);
    }

    public void CloseContols(){
        ControlPanel.SetActive(false);
        MainPanel.SetActive(true);
    }
}
