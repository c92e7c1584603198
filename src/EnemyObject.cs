using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class EnemyObject : MonoBehaviour
{
    public Vector3 targetPosition;
    public int curNum = 0;
    
    [SerializeField] private SpriteRenderer spriteRenderer;
    
    public EnemyProperties enemyType;

    public float speed;
    public float damage;
    public float health;

    public bool ishit;

    public Tween tween;

    public GameObject deathEffect;

    private float originalSpeed;

    [SerializeField] private AudioSource hitplayersound;

    /// <summary>
    /// Initializes the enemy's properties and behavior on awake.
    /// </summary>
    private void Awake()
    {
        // Reads enemyType in Awake, so the prefab must already have it assigned before
        // Instantiate.
        originalSpeed = enemyType.enemySpeed;
        speed = originalSpeed;
        damage = enemyType.enemyDamage;
        health = enemyType.enemyHealth;

        this.gameObject.name = enemyType.name;

        InputHandler.HandleReset += RemoveObject;

        // Targets the first path point, so PathHandler.PathCoordinates must be filled before any
        // enemy spawns.
        targetPosition = PathHandler.PathCoordinates[curNum];
        curNum++;

        spriteRenderer.sortingLayerName = "Enemies";
    }

    /// <summary>
    /// Handles removing the enemy object on reset.
    /// </summary>
    private void OnDestroy()
    {
        InputHandler.HandleReset -= RemoveObject;
    }

    /// <summary>
    /// Removes the enemy object from the game.
    /// </summary>
    private void RemoveObject()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Updates the enemy object every frame.
    /// </summary>
    private void Update()
    {
        UpdatePosition();
    }

    /// <summary>
    /// Updates the enemy object's position and behavior.
    /// </summary>
    private void UpdatePosition()
    {
        // A paused game freezes movement and skips the path-end check.
        if (Time.timeScale == 0.0f)
        {
            return;
        }

        if (GameHandler.GameIsOver)
        {
            Destroy(this.gameObject);
            return;
        }

        if (transform.position != targetPosition)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);
        }
        else if (curNum < PathHandler.PathCoordinates.Count)
        {
            targetPosition = NextPosition();
            curNum++;
        }
        else
        {
            // Reaching the last path point deals damage, unregisters the enemy, and optionally
            // takes money equal to scoreValue rather than currencyValue.
            if (tween != null)
            {
                tween.Complete();
            }

            EnemyCounter.DecreaseCount();
            HealthHandler.RemoveHealth(damage);
            EnemyHandler.ActiveEnemies.Remove(this);
            hitplayersound.Play();

            if (enemyType.takesCurrencyOnEnd)
            {
                CurrencyHandler.RemoveMoney(enemyType.scoreValue);
            }

            Destroy(gameObject);
        }
    }

    private void UpdateSpriteOrder()
    {

    }

    private Vector2 NextPosition()
    {
        // Exact horizontal or vertical moves match no branch, so the sprite keeps its current
        // flip.
        if (PathHandler.PathCoordinates[curNum].x > transform.position.x && PathHandler.PathCoordinates[curNum].y > transform.position.y)
        {
            // Moving top-right, keep the sprite unflipped
            spriteRenderer.flipX = false;
        }
        else if (PathHandler.PathCoordinates[curNum].x < transform.position.x && PathHandler.PathCoordinates[curNum].y > transform.position.y)
        {
            // Moving top-left, flip the sprite horizontally
            spriteRenderer.flipX = true;
        }
        else if (PathHandler.PathCoordinates[curNum].x > transform.position.x && PathHandler.PathCoordinates[curNum].y < transform.position.y)
        {
            // Moving bottom-right, flip the sprite horizontally
            spriteRenderer.flipX = true;
        }
        else if (PathHandler.PathCoordinates[curNum].x < transform.position.x && PathHandler.PathCoordinates[curNum].y < transform.position.y)
        {
            // Moving bottom-left, keep the sprite unflipped
            spriteRenderer.flipX = false;
        }

        return PathHandler.PathCoordinates[curNum];
    }
    

    /// <summary>
    /// Applies damage to the enemy and handles enemy death if health is depleted.
    /// </summary>
    /// <param name="Damage">The amount of damage to be taken.</param>
    public void TakeDamage(float Damage)
    {
        health -= Damage;

        // Death runs the same bookkeeping as reaching the path end: counter, list and destroy. The
        // reward is paid afterward, and Destroy is deferred to the end of the frame, so the code
        // after it still runs. It runs only while the enemy is still listed, so further hits in
        // that frame neither count it off nor pay for it again.
        if (health <= 0 && EnemyHandler.ActiveEnemies.Remove(this))
        {
            if (tween != null)
            {
                tween.Complete();
            }
            EnemyCounter.DecreaseCount();
            Destroy(gameObject);
            Die();
            CurrencyHandler.AddMoney(enemyType.currencyValue);
        }
    }

    /// <summary>
    /// Resets the scale effect caused by enemy hit.
    /// </summary>
    private void ResetScale()
    {
        ishit = false;
    }

    /// <summary>
    /// Performs enemy death actions including effects and removal from the game.
    /// </summary>
    private void Die()
    {
        Destroy(Instantiate(deathEffect, transform.position, Quaternion.identity), 5f);
        Destroy(gameObject);
    }

    /// <summary>
    /// Slows down the enemy by a specified percentage.
    /// </summary>
    /// <param name="pct">The percentage reduction of speed.</param>
    public void Slow(float pct)
    {
        // pct is the fraction of speed kept, not the fraction removed: 0.3 leaves 30% speed. This
        // also overwrites the wave speed bonus, and ResetSpeed does not restore it.
        speed = originalSpeed * pct;
    }

    /// <summary>
    /// Resets the enemy's speed to its original value.
    /// </summary>
    public void ResetSpeed()
    {
        speed = originalSpeed;
    }
}
