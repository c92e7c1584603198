using System.Collections;
using UnityEngine;
using static EnemyWeights;

public static class WaveHandler
{
    public static int CurrentWave { get; set; }
    public static bool isWaveOngoing = false;
    public static bool isRegenerating = false;
    private static GameObject spawnPoint;

   

    // Event to notify when the wave starts
    public delegate void UpdateWave();
    public static event UpdateWave updateWave;
    public static event System.Action OnWaveStart;

    public static void Initialize(string tag)
    {
        spawnPoint = GameObject.FindWithTag(tag);
        
        if (spawnPoint == null)
        {
            Debug.LogWarning($"No GameObject with tag '{tag}' found.");
        }
    }

    /// <summary>
    /// Does nothing during a wave or a map rebuild, so extra button presses never skip waves.
    /// </summary>
    public static void StartNextWave()
    {
        if (!isWaveOngoing && !isRegenerating)
        {
            // The counter goes up before updateWave fires, so listeners see the new wave number.
            CurrentWave++;
            updateWave?.Invoke();

            isWaveOngoing = true;

            // Notify all listeners that the wave is starting
            OnWaveStart?.Invoke();

            // The spawn object is hidden for the whole wave and shown again by EndCurrentWave.
            SetActiveByTag(false);
            // The coroutines run on InputHandler because a static class cannot run coroutines, and
            // MapHandler's rebuilds stop every coroutine running on MapHandler.
            InputHandler.instance.StartCoroutine(HandleWaveSequence());
            InputHandler.instance.StartCoroutine(WaveGeneration.GenerateWave(CurrentWave));
        }
    }

    private static IEnumerator HandleWaveSequence()
    {
        Debug.Log($"Handling wave sequence for wave {CurrentWave}");

        // Every tenth wave waits for the field to clear. A map of 10x10 or smaller is rebuilt; a
        // larger one loses one row and column.
        if (CurrentWave % 10 == 0)
        {
            yield return new WaitUntil(() => EnemyCounter.AreAllEnemiesDefeated());

            // This flag blocks StartNextWave for the whole rebuild.
            isRegenerating = true;
            if(MapHandler.Instance.mapWidth <= 10 && MapHandler.Instance.mapHeight <= 10)
            {
                Debug.Log("Handling special case for the 10th wave with map regeneration.");

                yield return MapHandler.Instance.RegenerateMap();
            }
            else
            {
                yield return MapHandler.Instance.DecreaseMapSizesByOne();
            }
           
            isRegenerating = false;
        }
        else
        {
            Debug.Log("Handling regular wave.");

            // Wait until all enemies are defeated
            yield return new WaitUntil(() => EnemyCounter.AreAllEnemiesDefeated());
        }

        // The five seconds before closing the wave match the delay EnemyCounter uses before its
        // own end check.
        yield return new WaitForSeconds(5);

        // Continue with any additional logic that needs to be performed after every wave
        EndCurrentWave();
    }

    public static void EndCurrentWave()
    {
        // Both this coroutine and EnemyCounter call this method; the isWaveOngoing guard makes the
        // second call do nothing, and a map rebuild keeps the wave going until it is done.
        if (isWaveOngoing && !isRegenerating && EnemyCounter.AreAllEnemiesDefeated())
        {
            isWaveOngoing = false;
            Debug.Log("Wave " + CurrentWave + " has ended.");

            SetActiveByTag(true);
        }
    }

    // Method to reset the wave system
    public static void ResetWaves()
    {
        CurrentWave = 0;
        isWaveOngoing = false;
        // Fires updateWave so that anything displaying the wave shows 0. isRegenerating is not
        // cleared.
        updateWave?.Invoke();
    }

    public static void SetWave(int waveNumber)
    {
        // Raises no event; WaveText picks up the change through its per-frame Update.
        CurrentWave = waveNumber;
    }

    // Method to activate or deactivate the GameObject using the cached reference
    public static void SetActiveByTag(bool isActive)
    {
        if (spawnPoint != null)
        {
            spawnPoint.SetActive(isActive);
        }
        else
        {
            Debug.LogWarning("Cached GameObject is not initialized.");
        }
    }
}
