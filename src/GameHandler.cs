using UnityEngine;

/// <summary>
/// Ends the game once health falls to 0 or below: GameIsOver makes the enemies left remove
/// themselves, and the game-over panel is shown.
/// </summary>
public class GameHandler : MonoBehaviour
{
    public static bool GameIsOver;

    public GameObject gameOverUI;

    void Awake()
    {
        GameIsOver = false;
    }

    void Update()
    {
        if (!GameIsOver && HealthHandler.CurrentHealth <= 0)
        {
            GameIsOver = true;
            gameOverUI.SetActive(true);
        }
    }
}
