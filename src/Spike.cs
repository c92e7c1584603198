/*
 * Every frame, looks for an enemy within 0.1 units. The first one found takes the spike's damage,
 * the parent tile's spike flag is cleared, and the spike removes itself.
 */
using UnityEngine;

public class Spike : MonoBehaviour
{
    public float damage;
    public float lifetime = 10f;

    void Start()
    {
    }

    void Update()
    {
        foreach (Collider2D collider in Physics2D.OverlapCircleAll(transform.position, 0.1f)) // Trigger detection
        {
            if (collider.CompareTag("Enemy"))
            {
                EnemyObject enemy = collider.GetComponent<EnemyObject>();
                if (enemy != null)
                {
                    enemy.TakeDamage(damage);
                    transform.GetComponentInParent<MapTileData>().SetSpike(false);
                    Destroy(gameObject);
                    // Returning here stops the loop, so a single spike damages at most one enemy.
                    return;
                }
            }
        }
    }
}
