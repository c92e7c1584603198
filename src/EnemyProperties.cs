using UnityEngine;

/// <summary>
/// Represents the properties and data associated with an enemy.
/// </summary>
[CreateAssetMenu(fileName = "Enemy Properties", menuName = "ScriptableObjects/EnemyProperties", order = 1)]
public class EnemyProperties : ScriptableObject
{
    [Header("General Information")]
    [Tooltip("Name of the enemy.")]
    public string enemyName;

    [Header("Attributes")]
    [Tooltip("Speed at which the enemy moves.")]
    public float enemySpeed;

    [Tooltip("Amount of damage the enemy deals.")]
    public float enemyDamage;

    [Tooltip("Health points of the enemy.")]
    public float enemyHealth;

    /// <summary>
    /// When true, reaching the path end deducts scoreValue from currency.
    /// </summary>
    [Tooltip("Does this enemy take currency when it reaches the end?")]
    public bool takesCurrencyOnEnd;

    /// <summary>
    /// currencyValue is paid when the enemy is killed. scoreValue is only used as the amount taken
    /// when the enemy reaches the end.
    /// </summary>
    [Header("Enemy Rewards")]
    public int scoreValue;     // The score awarded for defeating the enemy.
    public int currencyValue;  // The currency reward for defeating the enemy.

    /// <summary>
    /// Initializes the enemy's properties with the provided values.
    /// </summary>
    /// <param name="name">The name of the enemy.</param>
    /// <param name="speed">The movement speed of the enemy.</param>
    /// <param name="damage">The damage dealt by the enemy.</param>
    /// <param name="health">The health points of the enemy.</param>
    public void Initialize(string name, float speed, float damage, float health)
    {
        enemyName = name;
        enemySpeed = speed;
        enemyDamage = damage;
        enemyHealth = health;
    }
}
