/*
 * Opening the controls hides the main panel, and closing them shows the main panel again, so
 * exactly one of the two stays visible.
 */
using UnityEngine;

public class Controls : MonoBehaviour
{
    public GameObject MainPanel;
    public GameObject ControlPanel;


    public void OpenControls() {
        ControlPanel.SetActive(true);
        MainPanel.SetActive(false);
    }

    public void CloseContols(){
        ControlPanel.SetActive(false);
        MainPanel.SetActive(true);
    }
}
