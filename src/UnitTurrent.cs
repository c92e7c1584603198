/*
 * Drives a unit's attack. Every half second it picks a target, and each frame it either fires
 * bullets on a countdown set by fire rate or keeps a laser on the target. Targeting measures each
 * tagged enemy's distance to the nearest tile in range and keeps the closest enemy within range.
 * The laser deals frame-scaled damage and slows the enemy. Its beam, impact effects and looping
 * sound switch on when firing starts, and switch off when the target is lost, which also resets
 * the last enemy's speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitTurrent : MonoBehaviour
{
    private Transform target;
    private UnitObject unit;
    private EnemyObject targetEnemy;

    [Header("Unity Setup Fields")]
    public string enemyTag = "Enemy";
    public float firePointOffsetDistance = 0.1f;
    private float slowAmount = 1f;

    [Header("Use Bullets (default)")]
    public GameObject bulletPrefab;
    /// <summary>
    /// Starting at 0 lets the first shot fire on the first frame that has a target.
    /// </summary>
    private float fireCountdown = 0f;

    [Header("Use Laser")]
    public bool useLaser = false;
    public LineRenderer lineRenderer;
    public ParticleSystem impactEffect;
    public Light impactLight;

    [SerializeField]
    AudioSource audioSource;

    [SerializeField]
    AudioSource Bulletsound;

    // Start is called before the first frame update
    void Start()
    {
        // Targets refresh every 0.5 s starting now, and the turret keeps its last target between
        // refreshes. InvokeRepeating finds the method by its name string, so renaming UpdateTarget
        // silently stops targeting.
        InvokeRepeating("UpdateTarget", 0f, 0.5f);
        unit = gameObject.GetComponent<UnitObject>();
    }

    void UpdateTarget()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag(enemyTag);
        float shortestDistance = Mathf.Infinity;
        GameObject nearestEnemy = null;

        Vector2 unitPosition = transform.position;
        float unitRange = GetComponent<UnitObject>().unitProperties.unit.range;

        // Distance is measured to the nearest returned tile, not to the unit: an enemy 0.3 from
        // such a tile counts as 0.3 even when it is farther from the unit itself.
        List<MapTileData> tilesInRange = SpatialHashing.TilesInRange(unitPosition, unitRange);

        foreach (GameObject enemy in enemies)
        {
            Vector3 enemyPosition = enemy.transform.position;
            float shortestTileDistance = Mathf.Infinity;

            foreach (var tile in tilesInRange)
            {
                float distanceToTile = Vector3.Distance(tile.transform.position, enemyPosition);
                if (distanceToTile < shortestTileDistance)
                {
                    shortestTileDistance = distanceToTile;
                }
            }

            // Strict less-than keeps the earlier enemy on ties. With no tiles, every distance
            // stays infinite and no enemy qualifies.
            if (shortestTileDistance < shortestDistance && shortestTileDistance <= unitRange)
            {
                shortestDistance = shortestTileDistance;
                nearestEnemy = enemy;
            }
        }

        if (nearestEnemy != null)
        {
            target = nearestEnemy.transform;
            targetEnemy = nearestEnemy.GetComponent<EnemyObject>();

        }
        else
        {
            // targetEnemy is left set so Update can reset that enemy's speed when the laser shuts
            // off.
            target = null;
        }


    }

    // Update is called once per frame

    void Update()
    {
        if (target == null)
        {
            if (useLaser) // If laser is active when no target is found, disable laser effects
            {
                // Checking enabled means the shutdown runs once per lost target rather than on
                // every frame.
                if (lineRenderer.enabled)
                {
                    lineRenderer.enabled = false;
                    impactEffect.Stop();
                    impactLight.enabled = false;
                  
                    // Stop the laser sound when disabling the laser
                    StopLaserSound();
                    if (targetEnemy != null)
                    {
                        targetEnemy.ResetSpeed(); // Reset the target's speed
                    }
                }
            }
            return;
        }

        if (useLaser)
        {
            Laser();
        }
        else
        {
            if (fireCountdown <= 0f)
            {
                Shoot();
                // The countdown becomes the shot interval, so fireRate 2 gives 0.5 s between
                // shots.
                fireCountdown = 1f / unit.unitProperties.unit.fireRate;
            }
            fireCountdown -= Time.deltaTime;
        }
    }

    void Shoot()
    {
        Vector3 direction = (target.position - transform.position).normalized;
        Vector3 firePosition = transform.position + direction * firePointOffsetDistance;

        Bulletsound.Play();

        GameObject bulletGO = Instantiate(bulletPrefab, firePosition, Quaternion.LookRotation(Vector3.forward, direction));
        // Parenting makes bullets move with the turret and be destroyed along with it.
        bulletGO.transform.SetParent(gameObject.transform);

        Bullets bullet = bulletGO.GetComponent<Bullets>();

        if (bullet != null)
        {
            bullet.Seek(target);
        }
    }

    void Laser() // when the turrent is using a laser
    {
        // Multiplying by deltaTime spreads damage per second over frames: damage 10 at 60 fps is
        // about 0.17 per frame.
        targetEnemy.TakeDamage(unit.unitProperties.unit.damage * Time.deltaTime);
        targetEnemy.Slow(0.6f);

        if (!lineRenderer.enabled)
        {
            lineRenderer.enabled = true;
            impactEffect.Play();
            impactLight.enabled = true;
          
            // Play the sound when the laser is activated
            PlayLaserSound();
        }

        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(1, target.position);

        Vector3 dir = transform.position - target.position;
        // Places the impact effect one unit from the target toward the turret, facing back along
        // the beam.
        impactEffect.transform.position = target.position + dir.normalized;
        impactEffect.transform.rotation = Quaternion.LookRotation(dir);
    }

    private void PlayLaserSound()
    {
        // The isPlaying check keeps the loop from restarting while it is already playing.
        if (!audioSource.isPlaying)
        {
            audioSource.loop = true; // Set to true if you want continuous sound while firing
            audioSource.Play();
        }
    }

    private void StopLaserSound()
    {
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }
}
