using UnityEngine;

/// <summary>
/// Represents the data for an enemy that can be spawned in the game.
/// </summary>
[CreateAssetMenu(fileName = "Enemy Data", menuName = "ScriptableObjects/EnemyData", order = 1)]
public class EnemyData : ScriptableObject
{
    /// <summary>
    /// The prefab needs an EnemyObject component, because the spawner reads it directly.
    /// </summary>
    [Tooltip("Prefab of the enemy unit.")]
    public GameObject enemyUnit; // Prefab for the enemy unit.

    [Tooltip("Properties of the enemy such as health, speed, and damage.")]
    public EnemyProperties enemyProperties; // Properties of the enemy (ScriptableObject).

    /// <summary>
    /// Subtracted from the wave's spawn budget per unit spawned. A cost of 0 would never let the
    /// spawn loop end.
    /// </summary>
    [Tooltip("Cost to spawn this enemy.")]
    public float enemyCost;
}
