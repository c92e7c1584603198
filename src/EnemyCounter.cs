using UnityEngine;

public class EnemyCounter : MonoBehaviour
{
    public static int enemiesAlive;

    void Start()
    {
        ResetCount();
    }

    public static void EnemySpawned()
    {
        enemiesAlive++;
    }

    public static void EnemyDefeated()
    {
        // Each defeat schedules its own check five seconds later, so a wave ends only once the
        // count has stayed at zero until the last check runs.
        enemiesAlive--;
        // Call CheckWaveEnd after 5 seconds delay if needed
        DelayManager.StartDelayedAction(5f, () =>
        {
            CheckWaveEnd();
        });
    }

    public static bool AreAllEnemiesDefeated()
    {
        // The spawn budget must be spent too, so a field cleared between two spawns does not count.
        return enemiesAlive <= 0 && EnemyHandler.enemyToSpawn <= 0;
    }
    public static void ResetCount()
    {
        enemiesAlive = 0;
    }
    public static void IncreaseCount()
    {
        enemiesAlive++;
    }

    public static void DecreaseCount()
    {
        enemiesAlive--;
        // Call CheckWaveEnd after 5 seconds delay if needed
        DelayManager.StartDelayedAction(5f, () =>
        {
            CheckWaveEnd();
        });
    }

    private static void CheckWaveEnd()
    {
        if (AreAllEnemiesDefeated())
        {
            WaveHandler.EndCurrentWave();
        }
    }
}
