using UnityEngine;

public class SpikePlacerUnit : UnitObject
{
    public GameObject spikePrefab; // Reference to the spike prefab
    public LayerMask pathTileMask; // Layer mask for the path tile

    /// <summary>
    /// Zero at Start, so the first spike check runs on the first Update.
    /// </summary>
    private float checkInterval;
    private float nextCheckTime;

    [SerializeField] AudioSource placeSpikeSound;

    void Start() {
        nextCheckTime = Time.time + checkInterval;
    }

    void Update()
    {
        // Get the fire rate from the UnitProperties script
        checkInterval = unitProperties.unit.fireRate;

        // Use the fire rate to check for spikes at intervals
        if (Time.time >= nextCheckTime)
        {
            CheckAndPlaceSpikes();
            nextCheckTime = Time.time + checkInterval; // Reset the timer
        }
    }

    /// <summary>
    /// Spikes go on empty PATH tiles in range with no spike, never on the placer's own tile.
    /// </summary>
    void CheckAndPlaceSpikes()
    {
        Vector2 placerPosition = this.transform.position; // Get the SpikePlacerUnit's position
        float range = unitProperties.unit.range;

        // Use SpatialHashing to query nearby path tiles
        foreach (MapTileData pathTile in SpatialHashing.TilesInRange(placerPosition, range))
        {
            // Check if pathTile is not null and has a spike reference
            if (pathTile != null && pathTile.tileType == MapTileData.TileType.PATH 
                && !pathTile.HasSpike() && pathTile.transform.position != (Vector3)placerPosition && pathTile.objectInSpace == null)
            {
                PlaceSpikeOnTile(pathTile); // Place the spike on this path tile
            }
        }
    }

    void PlaceSpikeOnTile(MapTileData tile)
    {
        placeSpikeSound.Play();
        GameObject spikeObject = Instantiate(spikePrefab, tile.transform.position, Quaternion.identity, tile.transform);

        Spike spike = spikeObject.GetComponent<Spike>();
        if (spike != null)
        {
            spike.damage = unitProperties.unit.damage; // Set spike damage,
        }

        // The tile flag blocks a second spike; Spike clears it when it fires.
        tile.SetSpike(true); // Mark the tile as "having a spike"
    }
}
