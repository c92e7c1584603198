/*
 * Files MapTileData components in a static dictionary keyed by grid cells 0.125 units wide, so
 * lookups near a point only scan nearby cells. AddObject files a tile under its current position,
 * both queries gather every tile in a square of cells around a point, and RemoveObject searches
 * all cells. The dictionary is static and the object survives scene loads, so entries persist
 * until removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpatialHashing : MonoBehaviour
{
    public static SpatialHashing Instance { get; private set; }
    public static float cellSize = 0.125f;

    private static Dictionary<Vector2Int, List<MapTileData>> spatialHash = new Dictionary<Vector2Int, List<MapTileData>>();

    private void Awake()
    {
        // The first instance is kept across scene loads and any later one destroys itself.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public static void AddObject(GameObject obj)
    {
        Vector2Int cell = GetCellFromPosition(obj.transform.position);
        
        if (!spatialHash.ContainsKey(cell))
            spatialHash[cell] = new List<MapTileData>();
        
        // No check is made for a tile already filed, so adding one twice lists it twice.
        spatialHash[cell].Add(obj.GetComponent<MapTileData>());
    }

    private static Vector2Int GetCellFromPosition(Vector2 position)
    {
        // Floors each axis: (0.3, -0.1) gives 2.4 and -0.8, so cell (2, -1).
        int x = Mathf.FloorToInt(position.x / cellSize);
        int y = Mathf.FloorToInt(position.y / cellSize);
        
        return new Vector2Int(x, y);
    }
    
    public static MapTileData QueryObjectWithinRange(Vector2 center, float range)
    {
        List<MapTileData> result = new List<MapTileData>();

        // Range 0.3 gives 3 cells each way, a 7 by 7 square, so tiles in the corners can lie
        // farther than range from the center.
        int cellRange = Mathf.CeilToInt(range / cellSize);
        Vector2Int centerCell = GetCellFromPosition(center);

        for (int x = centerCell.x - cellRange; x <= centerCell.x + cellRange; x++)
        {
            for (int y = centerCell.y - cellRange; y <= centerCell.y + cellRange; y++)
            {
                Vector2Int cell = new Vector2Int(x, y);
                if (spatialHash.ContainsKey(cell))
                {
                    result.AddRange(spatialHash[cell]);
                }
            }
        }

        // Returns the first tile found, scanning from the lowest x then lowest y cell, not the
        // nearest one.
        return result.Count > 0 ? result[0] : null;
    }
    
    public static List<MapTileData> TilesInRange(Vector2 center, float range)
    {
        List<MapTileData> result = new List<MapTileData>();

        int cellRange = Mathf.CeilToInt(range / cellSize);
        Vector2Int centerCell = GetCellFromPosition(center);

        for (int x = centerCell.x - cellRange; x <= centerCell.x + cellRange; x++)
        {
            for (int y = centerCell.y - cellRange; y <= centerCell.y + cellRange; y++)
            {
                Vector2Int cell = new Vector2Int(x, y);
                if (spatialHash.ContainsKey(cell))
                {
                    result.AddRange(spatialHash[cell]);
                }
            }
        }

        return result;
    }
    
    /// <summary>
    /// Looks in every cell, so a tile that moved since it was added (a hovering border tile) is
    /// still taken out.
    /// </summary>
    public static void RemoveObject(GameObject obj)
    {
        MapTileData tile = obj.GetComponent<MapTileData>();
        // Iterates a copy of the keys because empty cells are removed from the dictionary inside
        // the loop.
        foreach (Vector2Int cell in new List<Vector2Int>(spatialHash.Keys))
        {
            // Cells not holding the tile are left unchanged, and a cell that becomes empty is
            // dropped.
            spatialHash[cell].Remove(tile);
            
            if (spatialHash[cell].Count == 0)
            {
                spatialHash.Remove(cell);
            }
        }
    }
}
