using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages the spawning, tracking, and behavior of enemies in the game.
/// </summary>
public class EnemyHandler : MonoBehaviour
{
    public enum Hoard
    {
        GOBLINS,
        ORCS,
        WORMS,
        STONKS,
        MAN
    }

    [SerializeField] private GameObject EnemyParent; // GameObject serving as parent for spawned enemies.

    [SerializeField] private List<EnemyData> spawnableEnemies; // List of enemies that can be spawned.

    [SerializeField] private Hoard currentHoard; // Current hoard of enemies being spawned.

    public static float enemyToSpawn; // How many enemies to spawn.

    private float previousEnemySpawnCount; // Last spawn cound, for use in modifying spawn condition (so players dont work out how many to spawn that overwhelms them)

    private int multiplier = 0; // Multiplier every 3 waves to the enemy health

    private float difficultyModifier; // The factor to increase enemy stats based on the player's health.

    /// <summary>
    /// Gets the list of currently active enemies.
    /// </summary>
    public static List<EnemyObject> ActiveEnemies { get; private set; }

    /// <summary>
    /// Gets the instance of the singleton EnemyHandler.
    /// </summary>
    public static EnemyHandler Instance { get; private set; }

    private float waitTime = 1f; // Time between the spawning of each enemy.

    /// <summary>
    /// Performs initial setup for the EnemyHandler script.
    /// </summary>
    private void Awake()
    {
        // Duplicates destroy themselves, but they still subscribe below until OnDestroy removes
        // them.
        if (Instance == null)
        {
            Instance = this;
            ActiveEnemies = new List<EnemyObject>();
        }
        else
        {
            Destroy(gameObject);
        }

        WaveHandler.updateWave += HandleEnemySpawn;
        InputHandler.HandleReset += ResetEnemies;
    }

    /// <summary>
    /// Unsubscribes from events when the game object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        WaveHandler.updateWave -= HandleEnemySpawn;
        InputHandler.HandleReset -= ResetEnemies;
    }

    /// <summary>
    /// Resets enemy-related variables and stops any enemy spawning coroutines.
    /// </summary>
    private void ResetEnemies()
    {
        StopAllCoroutines();
        // The budget, the stat multiplier and the spawn interval go back to their starting values.
        enemyToSpawn = 1;
        previousEnemySpawnCount = 0;
        multiplier = 0;
        waitTime = 1f;
    }

    /// <summary>
    /// Handles the spawning logic for enemies.
    /// </summary>
    public void HandleEnemySpawn()
    {
        // Calculate the difficulty modifier based on the player's health percentage.
        difficultyModifier = Mathf.Lerp(2f, 0.5f, HealthHandler.HealthPercentage);

        Vector3 foundPosition = new Vector3();
        Vector3 localPosition = new Vector3();

        // Finds the first tile with id 4 in column 0 as the spawn point. If none exists, enemies
        // spawn at the origin.
        for (int i = 0; i < MapHandler.mapTileData.GetLength(0); i++)
        {
            if (MapHandler.mapTileData[i, 0].tileId == 4)
            {
                foundPosition = MapHandler.mapTileData[i, 0].gameObject.transform.position;
                localPosition = MapHandler.mapTileData[i, 0].gameObject.transform.localPosition;
                Debug.Log("local" + localPosition);
                Debug.Log("world" + foundPosition);
                break;
            }
        }

        StartCoroutine(SpawnEnemy(foundPosition));
    }

    /// <summary>
    /// Coroutine for spawning enemies over time during a wave.
    /// </summary>
    /// <returns>An enumerator for coroutine execution.</returns>
    private IEnumerator SpawnEnemy(Vector2 foundPosition)
    {
        // The int upper bound is exclusive, so this picks among the five Hoard values 0..4.
        currentHoard = (Hoard)Random.Range(0, 5);

        // The budget grows by 5 each wave: 5, 10, 15... It is stored as a float because enemy
        // costs may be fractional.
        enemyToSpawn = previousEnemySpawnCount + 5;
        previousEnemySpawnCount = enemyToSpawn;

        // Every third wave raises the stat multiplier and shortens the spawn interval by 0.1s.
        // After ten such waves waitTime reaches 0 and then goes negative.
        if (WaveHandler.CurrentWave % 3 == 0)
        {
            multiplier++;
            waitTime -= 0.1f;
        }


        EnemyCounter.ResetCount();

        // The loop runs until the budget is spent. The last spawn may overshoot it, leaving a
        // negative value.
        while (enemyToSpawn > 0)
        {
            GameObject enemy = null;

            // Each hoard maps to one index in spawnableEnemies, so that list needs at least five
            // entries, indices 0..4.
            int currentTypes = int.MaxValue;

            switch (currentHoard)
            {
                case Hoard.GOBLINS:
                    currentTypes = 4;
                    break;
                case Hoard.ORCS:
                    currentTypes = 3;
                    break;
                case Hoard.STONKS:
                    currentTypes = 2;
                    break;
                case Hoard.WORMS:
                    currentTypes = 1;
                    break;
                case Hoard.MAN:
                    currentTypes = 0;
                    break;
            }

            enemy = Instantiate(spawnableEnemies[currentTypes].enemyUnit, foundPosition, Quaternion.identity);
            enemyToSpawn -= spawnableEnemies[currentTypes].enemyCost;

            ActiveEnemies.Add(enemy.GetComponent<EnemyObject>());

            EnemyObject foundEnemy = enemy.GetComponent<EnemyObject>();

            // The bonus scales with the multiplier and with health. At multiplier 2 and full
            // health (modifier 0.5), health gains 5*2*0.5 = 5.
            foundEnemy.health += 5 * multiplier * difficultyModifier;
            foundEnemy.speed += 0.15f * multiplier * difficultyModifier;
            foundEnemy.damage += multiplier * difficultyModifier;

            EnemyCounter.IncreaseCount();

            enemy.transform.parent = EnemyParent.transform;
            yield return new WaitForSeconds(waitTime);
        }

        yield return null;
    }
}
