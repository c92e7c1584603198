/*
 * Covers the in-game pause menu, the game-over screen and the camera controls. Each test starts a
 * game from the menu first, and some then place a unit or start a wave so that Retry and Menu have
 * state to reset. Pause is checked through Time.timeScale together with enemies and tile tweens
 * that stay frozen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Session;

public class PauseTests
{
    [Fact]
    public void Escape_or_P_stops_time_and_tweens_and_Continue_starts_them() => Play(s =>
    {
        s.StartGame();
        s.StartWave();
        // One enemy is active right after the wave starts; more follow over time.
        EnemyObject enemy = EnemyHandler.ActiveEnemies[0];
        s.Do("key Escape");
        Assert.True(Shown("PauseUI"));
        Assert.Equal(0f, Time.timeScale);
        (Vector3 walker, Vector3 border) = (enemy.transform.position, Tile(10, 5).transform.position);
        // Two seconds while paused leave the enemy's position, the border tile's hover and the
        // enemy count exactly as they were, so both spawning and tweens stop.
        s.Do("wait 2");
        Assert.Equal((walker, border, 1), (enemy.transform.position, Tile(10, 5).transform.position, EnemyHandler.ActiveEnemies.Count));
        // P closes the pause as well as opening it; Escape opened it here.
        s.Do("key P");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("PauseUI"));
        s.Do("wait 1.2");
        Assert.NotEqual(walker, enemy.transform.position);
        // After 1.2 s of running again, a second enemy has spawned.
        Assert.Equal(2, EnemyHandler.ActiveEnemies.Count);
        s.Do("key P", "press Continue");
        Assert.Equal((1f, false), (Time.timeScale, Shown("PauseUI")));
    });

    [Fact]
    public void Controls_in_the_pause_menu_show_one_panel_at_a_time() => Play(s =>
    {
        s.StartGame();
        s.Do("key Escape", "press Controls");
        // Controls replaces the pause buttons, so only one of the two panels is found at a time.
        Assert.Equal((true, false), (Shown("ControlPanel"), Shown("PauseButtons")));
        s.Do("press Back");
        Assert.Equal((false, true), (Shown("ControlPanel"), Shown("PauseButtons")));
    });

    [Fact]
    public void Retry_from_the_pause_menu_starts_a_fresh_game() => Play(s =>
    {
        s.StartGame();
        // A placed unit, lost health and a running wave give Retry something to clear.
        s.Place(0, FreeTilesByThePath()[0]);
        HealthHandler.RemoveHealth(10);
        s.StartWave();
        MapHandler oldMap = MapHandler.Instance;
        s.Do("wait 1.5", "key Escape", "press Retry");
        s.Do("wait 0.1");
        // The old MapHandler compares equal to null once the reloaded scene has replaced it.
        Assert.True(oldMap == null);
        Assert.Equal(("$500", "100", "0", 1f), (Text("Money"), Text("Health"), Text("Wave"), Time.timeScale));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Unit"));
        // MapsBuilt counts mapComplete events in this session: 2 means the first game's map plus
        // the map built after Retry.
        Assert.True(s.WaitFor(() => PathHandler.PathCoordinates.Count > 0 && s.MapsBuilt == 2, 6));
        s.StartWave();
        // The wave counter restarts, so the first wave after Retry is wave 1.
        Assert.Equal("1", Text("Wave"));
        Assert.Single(EnemyHandler.ActiveEnemies);
    });

    [Fact]
    public void Menu_from_the_pause_menu_fades_to_the_main_menu_and_a_new_game_starts_fresh() => Play(s =>
    {
        s.StartGame();
        s.Place(0, FreeTilesByThePath()[0]);
        s.StartWave();
        // Menu fades for about a second before MainMenu becomes the active scene.
        s.Do("key Escape", "press Menu", "wait 1.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // The static money, health and wave values are back at their starting values once the main
        // menu is reached.
        Assert.Equal((500f, 100f, 0), (CurrencyHandler.CurrentMoney, HealthHandler.CurrentHealth, WaveHandler.CurrentWave));
        s.StartGame();
        Assert.Equal(("$500", "0"), (Text("Money"), Text("Wave")));
        s.StartWave();
        Assert.Equal("1", Text("Wave"));
    });

    [Fact]
    public void Game_over_shows_the_rounds_survived_clears_the_enemies_and_Retry_plays_again() => Play(s =>
    {
        s.StartGame();
        // With the wave set to 4 and 5 health left, the next wave is wave 5, and that number is
        // shown as the rounds survived.
        WaveHandler.SetWave(4);
        HealthHandler.RemoveHealth(95);
        s.StartWave();
        Assert.True(s.WaitFor(() => Shown("GameOver"), 60));
        Assert.True(GameHandler.GameIsOver);
        Assert.Equal("5", Text("RoundsSurvived"));
        // Enemies still queued keep spawning after game over; once the queue runs out, none is
        // left in the scene.
        Assert.True(s.WaitFor(() => EnemyHandler.enemyToSpawn <= 0, 10));
        s.Do("wait 0.1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        s.Do("press Retry", "wait 5");
        Assert.False(GameHandler.GameIsOver);
        s.StartWave();
        EnemyObject enemy = EnemyHandler.ActiveEnemies.Single();
        s.Do("wait 2");
        // The new game's enemy survives two seconds and its curNum passes 1.
        Assert.True(enemy != null && enemy.curNum > 1);
    });

    [Fact]
    public void Menu_from_game_over_goes_to_the_main_menu() => Play(s =>
    {
        s.StartGame();
        // Losing all 100 health ends the game without a wave being started.
        HealthHandler.RemoveHealth(100);
        s.Do("wait 0.1", "press Menu", "wait 1.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(100f, HealthHandler.CurrentHealth);
    });

    [Fact]
    public void The_camera_pans_with_keys_and_the_screen_edge_within_its_limits_and_zooms_within_its_range() => Play(s =>
    {
        s.StartGame();
        Camera camera = Camera.main;
        CameraController controller = camera.GetComponent<CameraController>();
        // Pressing D with 3 moves the camera to x = 8.
        s.Do("key D 3");
        Assert.Equal(8f, camera.transform.position.x, 3);
        // Long presses stop at rightLimit and panLimit.y.
        s.Do("key D 120", "key W 120");
        Assert.Equal((controller.rightLimit, controller.panLimit.y), (camera.transform.position.x, camera.transform.position.y));
        // The "picture" line of the show output stands for what the camera sees; it is compared
        // after the pan.
        string before = s.Do("show").Split('\n').Single(l => l.StartsWith("picture"));
        // Holding the pointer at 0 -4.96 for a second pans the camera to the left and bottom
        // limits.
        s.Do("move 0 -4.96", "wait 1");
        Assert.Equal((controller.leftLimit, -controller.panLimit.y), (camera.transform.position.x, camera.transform.position.y));
        Assert.NotEqual(before, s.Do("show").Split('\n').Single(l => l.StartsWith("picture")));
        s.Do("scroll 1");
        Assert.Equal(controller.minZoom, camera.orthographicSize);
        // Even a small negative scroll widens the view by 2 units from minZoom.
        s.Do("scroll -0.1");
        Assert.Equal(controller.minZoom + 2f, camera.orthographicSize);
        s.Do("scroll -1");
        Assert.Equal(controller.maxZoom, camera.orthographicSize);
    });
}
