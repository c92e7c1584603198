/*
 * Shows or hides the pause panel on Escape or P, freezing time and all DOTween tweens while it is
 * open. Retry and Menu close the panel, empty the spatial hash, kill every tween, reset the static
 * money, health and wave values, and leave through the scene fader; Retryz and Menuz do the same
 * without closing the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public GameObject ui;
    public SceneFader sceneFader;
    public string menuSceneName = "MainMenu";

    public static MapTileData[,] mapTileData;
    
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P))
        {
            Toggle();
        }
    }

    public void Toggle()
    {
        ui.SetActive(!ui.activeSelf);

        // Time scale 0 stops scaled-time updates and WaitForSeconds waits; DOTween is paused
        // separately.
        if (ui.activeSelf)
        {
            Time.timeScale = 0f;
            DOTween.PauseAll();
            return;
        }
        
        Time.timeScale = 1f;
        DOTween.PlayAll();
    }

    public void Retry()
    {
        // Closing the panel first puts time scale back to 1 before the scene changes.
        Toggle();

        MapTileData[,] mapTileData = MapHandler.mapTileData;
        
        // Remove All in Spatial Hashing
        foreach (MapTileData data in mapTileData)
        {
            // The hash is static and its object survives scene loads, so tiles from this scene
            // would otherwise stay in it.
            SpatialHashing.RemoveObject(data.gameObject);
        }
        
        // Reset All Tweens
        DOTween.KillAll();
        
        sceneFader.FadeTo(SceneManager.GetActiveScene().name);
        
        // Reload Ya Scene
        SceneManager.LoadScene("Game");
        
        // Static fields outlive a scene load, so starting values are written back by hand.
        CurrencyHandler._CurrentMoney = 500;
        HealthHandler._CurrentHealth = 100;
        WaveHandler.CurrentWave = 0;
        WaveHandler.isWaveOngoing = false;
        WaveHandler.isRegenerating = false;
    }
    
    /// <summary>
    /// Same as Retry but without Toggle, so time scale is left as it is.
    /// </summary>
    public void Retryz()
    {
        MapTileData[,] mapTileData = MapHandler.mapTileData;
        
        // Remove All in Spatial Hashing
        foreach (MapTileData data in mapTileData)
        {
            SpatialHashing.RemoveObject(data.gameObject);
        }

        // Reset All Tweens
        DOTween.KillAll();
        
        sceneFader.FadeTo(SceneManager.GetActiveScene().name);
        
        // Reload Ya Scene
        SceneManager.LoadScene("Game");
        
        CurrencyHandler._CurrentMoney = 500;
        HealthHandler._CurrentHealth = 100;
        WaveHandler.CurrentWave = 0;
        WaveHandler.isWaveOngoing = false;
        WaveHandler.isRegenerating = false;
    }
    
    public void Menu()
    {
        Toggle();

        MapTileData[,] mapTileData = MapHandler.mapTileData;
        
        // Remove All in Spatial Hashing
        foreach (MapTileData data in mapTileData)
        {
            SpatialHashing.RemoveObject(data.gameObject);
        }

        // Reset All Tweens
        DOTween.KillAll();
        
        CurrencyHandler._CurrentMoney = 500;
        HealthHandler._CurrentHealth = 100;
        WaveHandler.CurrentWave = 0;
        
        sceneFader.FadeTo(menuSceneName);
        
        WaveHandler.isWaveOngoing = false;
        WaveHandler.isRegenerating = false;
    }
    
    /// <summary>
    /// Same as Menu but without Toggle.
    /// </summary>
    public void Menuz()
    {
        MapTileData[,] mapTileData = MapHandler.mapTileData;
        
        // Remove All in Spatial Hashing
        foreach (MapTileData data in mapTileData)
        {
            SpatialHashing.RemoveObject(data.gameObject);
        }
        
        // Reset All Tweens
        DOTween.KillAll();
        
        CurrencyHandler._CurrentMoney = 500;
        HealthHandler._CurrentHealth = 100;
        WaveHandler.CurrentWave = 0;
        
        sceneFader.FadeTo(menuSceneName);
        
        WaveHandler.isWaveOngoing = false;
        WaveHandler.isRegenerating = false;
    }
}
