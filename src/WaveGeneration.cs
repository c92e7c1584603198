using System.Collections;
using UnityEngine;

public class WaveGeneration : MonoBehaviour
{
    public static event System.Action waveClear;


    /// <summary>
    /// The spawn values are worked out but not used; the method only waits for ActiveEnemies to
    /// empty, then raises waveClear. Example: wave 4 gives an interval of 0.8 s.
    /// </summary>
    public static IEnumerator GenerateWave(int waveNumber)
    {
        int difficultyMultiplier = waveNumber;
        float spawnInterval = Mathf.Max(0.5f, 1.0f - (waveNumber * 0.05f)); // Decrease spawn interval as waves progress

        int specialEnemyFrequency = Mathf.FloorToInt(waveNumber / 3f);

       

        // Wait until all enemies are defeated
        while (EnemyHandler.ActiveEnemies.Count > 0)
        {
            yield return null;
        }

        waveClear?.Invoke(); // Invoke wave clear event
    }
}
