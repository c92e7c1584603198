/*
 * Holds one grid tile's state for MapHandler: its type, cached sprite renderer, path id, any unit
 * placed on it and a spike flag, plus DOTween helpers that start and stop a looping hover.
 */
using DG.Tweening;
using UnityEngine;

public class MapTileData : MonoBehaviour
{
    public TileType tileType;
    public SpriteRenderer spriteReference;
    public int tileId;
    public Vector2 initialPosition;
    public UnitObject objectInSpace;
    
    public enum TileType
    {
        EMPTY,
        BORDER,
        PATH,
        PORTAL,
    }

    private bool hasSpike;
    
    private void Awake()
    {
        // Instantiate runs Awake at once on an active prefab, so the renderer is cached before
        // MapHandler writes sprites.
        spriteReference = GetComponent<SpriteRenderer>();
    }
    
    public bool HasSpike()
    {
        return hasSpike;
    }

    public void SetSpike(bool value)
    {
        hasSpike = value;
    }
    
    public void StartHover()
    {
        Vector3 initialPosition = transform.position;

        // Bobs 0.1 up and back every 0.5 seconds forever, starting from wherever the tile is now.
        transform.DOMoveY(initialPosition.y + 0.1f, 0.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }

    public void PlaceUnit(UnitObject unit)
    {
        objectInSpace = unit;
        
        unit.transform.position = transform.position;
        
        unit.gameObject.SetActive(true);
        
        // Placing a unit sets the type to PATH and RemoveUnit sets it to EMPTY, whatever the type
        // was before.
        tileType = TileType.PATH;
    }

    public void StopHover()
    {
        // Kills every tween on this transform, including the hover loop.
        transform.DOKill();
    }
    
    public void RemoveUnit()
    {
        objectInSpace = null;
        tileType = TileType.EMPTY;
    }
}
