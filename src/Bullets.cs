using UnityEngine;

public class Bullets : MonoBehaviour
{
    public float speed = 1f;
    //position of the target
    private Transform target;

    public float explosionRadius;

    public GameObject impactEffect;

    private UnitObject unit;

    void Start()
    {
        // Damage comes from the parent unit, so a bullet has to be spawned under a UnitObject.
        unit = GetComponentInParent<UnitObject>();
    }

    // "setter"
    public void Seek(Transform _target)
    {
        target = _target;
    }

    void Update()
    {
        // A bullet whose target was destroyed removes itself rather than flying on.
        if (target == null)
        {
            Destroy(gameObject);//destory itself
            return;
        }

        Vector2 dir = (target.position - transform.position).normalized;
        float distThisFrame = speed * Time.deltaTime;
        transform.Translate(dir * distThisFrame, Space.World);
        // Turns about z only, as UnitTurrent aims it, so the flat sprite keeps facing the camera.
        transform.rotation = Quaternion.LookRotation(Vector3.forward, dir);

        // Hits when the remaining distance fits within one frame's step, so fast bullets do not
        // overshoot and circle.
        if (Vector2.Distance(transform.position, target.position) <= distThisFrame)
        {
            HitTarget();
        }
    }
    //destory the gameobject, spawn image
    void HitTarget()
    {
        GameObject effectObject = Instantiate(impactEffect, transform.position, transform.rotation);
        Destroy(effectObject, 5f);

        //check if there is a target

        if (target != null)
        {
            // A radius above zero damages every Enemy inside it, the target included; zero hits
            // only the target.
            if (explosionRadius > 0f)
                Explode();
            else
                Damage(target);//do damage to enemy
        }

        Destroy(gameObject);
    }

    void Explode()
    {
        //adding a collider based on a circular shape around an object
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, explosionRadius);
        foreach (Collider2D collider in colliders)
        {
            if (collider.CompareTag("Enemy"))
            {
                Damage(collider.transform);
            }
        }
    }

    void Damage(Transform enemyTransform) //reduce the hp atm
    {
        EnemyObject enemy = enemyTransform.GetComponent<EnemyObject>();
        if (enemy != null)
        {
            enemy.TakeDamage(unit.unitProperties.unit.damage);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, explosionRadius);
    }
}
