/*
 * Builds an isometric grid of tile objects and then carves a random path from a portal on the top
 * border row down through the interior. Awake sets up the single instance and starts GenerateMap,
 * which places the tiles one per short wait and then starts GeneratePath; that walk moves a cursor
 * (curX, curY) with CheckCurrentDirections, ChooseDirection and ChangeDirection, and draws through
 * UpdateMap, which also lifts path tiles and records their positions in PathHandler. Once the walk
 * reaches the bottom, every tile goes into SpatialHashing and mapComplete fires. RegenerateMap
 * rebuilds the path on the same grid, while DecreaseMapSizesByOne and RegenerateMapWithNewSize
 * destroy and rebuild a smaller grid; all of them share the static mapTileData and directionValue.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MapHandler : MonoBehaviour
{
    public static MapHandler Instance { get; private set; }

    private void Awake()
    {
        // A second copy destroys itself and returns before touching the static grid, so the first
        // copy's tiles are left alone.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        
        rand = new System.Random();
        // mapWidth and mapHeight must be set in the inspector before Awake, since the grid array
        // is sized here.
        mapTileData = new MapTileData[mapWidth, mapHeight];
        StartCoroutine(GenerateMap());
    }
    
    private System.Random rand;
    public int mapWidth, mapHeight;
    /// <summary>
    /// Id written into each path tile as it is drawn; it starts at 3 because UpdateMap treats ids
    /// of 3 and above as path, while 0 marks an untouched tile.
    /// </summary>
    public static int directionValue = 3;

    public static MapTileData[,] mapTileData;

    [SerializeField] private Sprite emptyPath;
    [SerializeField] private Sprite downPath, leftRight, leftDown, rightDown, downLeft, downRight;
    [SerializeField] private Sprite downPathAlternate, leftRightAlternate, leftDownAlternate, rightDownAlternate, downLeftAlternate, downRightAlternate;
    [SerializeField] private Sprite portal;
    
    [SerializeField] private GameObject mapTile;
    
    private int curX, curY;
    private CurrentDirection curDirection = CurrentDirection.DOWN;
    
    private Sprite spriteToUse;
    private Sprite alternateSprite;

    /// <summary>
    /// Set by CheckCurrentDirections when the cursor cannot keep going sideways or up; it makes the
    /// next ChooseDirection turn no matter how many steps have passed.
    /// </summary>
    private bool forceDirectionChange;
    /// <summary>
    /// Set by GoUp to remember the sideways direction to resume after climbing one row;
    /// ChangeDirection clears it when that direction is taken again.
    /// </summary>
    private bool continueLeft, continueRight;

    /// <summary>
    /// Height by which path tiles and the portal are raised above their grid position.
    /// </summary>
    private float pathOffset = 0.325f;
    /// <summary>
    /// Steps taken since the last turn, read against turnMinimum and the hard limit of 7 in
    /// ChooseDirection.
    /// </summary>
    private int currentCount;
    
    public int turnMinimum, turnMaximum;
    
    public delegate void MapComplete();
    public static MapComplete mapComplete;

    public GameObject UnitHandler;
    
    private IEnumerator GenerateMap()
    {
        pathCounter = 0;

        for (int x = mapTileData.GetLength(0)-1; x >= 0; x--)
        {
            for (int y = 0; y < mapTileData.GetLength(1); y++)
            {
                // Isometric placement: x=4, y=2 gives (3, 0.5); x counts down from the last column
                // so higher columns are created first.
                float generatedXShift = (x + y)/2f;
                float generatedYShift = (x - y)/ 4f;
                
                GameObject g = Instantiate(mapTile, new Vector3(generatedXShift, generatedYShift, 0), Quaternion.identity);
                mapTileData[x, y] = g.GetComponent<MapTileData>();
                mapTileData[x,y].tileType = MapTileData.TileType.EMPTY;
                
                g.transform.SetParent(gameObject.transform);
               
                // creates border
                if (x == 0 || x == mapTileData.GetLength(0) - 1 || y == 0 || y == mapTileData.GetLength(1) - 1)
                {
                    generatedYShift += 0.1f;
                    
                    MapTileData mtd = mapTileData[x, y];
                    
                    mtd.tileType = MapTileData.TileType.BORDER;
                    mtd.initialPosition = new Vector2(generatedXShift, generatedYShift);
                    mtd.transform.DOMove(new Vector3(generatedXShift, generatedYShift, 0), 0.1f).OnComplete(mtd.StartHover);
                }
                else
                {
                    g.transform.DOMove(new Vector3(generatedXShift, generatedYShift, 0), 0.1f);    
                }
                
                // Id 0 is below 3, so this only sets the empty sprite and never lifts the tile or
                // records a path coordinate.
                UpdateMap(x, y, emptyPath, 0);
                
                // One tile per 0.01 seconds, so a 12 by 12 grid takes at least 1.44 seconds before
                // the path starts.
                yield return new WaitForSeconds(.01f);
            }
        }
        
        StartCoroutine(GeneratePath());
    }
    
    public IEnumerator RegenerateMap()
    {        
        // The input handler is fetched before the two-second wait and used to clear highlights
        // after it.
        InputHandler inputHandler = InputHandler.instance;

        // Wait for 2 seconds before regenerating the path
        yield return new WaitForSeconds(2f);
        
        pathCounter = 0;
        
        foreach (MapTileData data in mapTileData)
        {
            // Units standing on tiles are sold before any tile is moved or reset.
            if (data.objectInSpace != null)
            {
                data.objectInSpace.SellUnitToRegen();
            }
        }
        
        inputHandler.ClearHighlightedTiles();
        
        // Every tile leaves the hash before any moves, since GeneratePath adds them all again at
        // their new positions.
        foreach (MapTileData data in mapTileData)
        {
            SpatialHashing.RemoveObject(data.gameObject);
        }
        
        // The old portal at (foundX, 0) was lifted by pathOffset; this lowers it back so the next
        // portal starts from grid height, and clears its portal id so enemies spawn at the new one.
        mapTileData[foundX, 0].spriteReference.sprite = emptyPath;
        mapTileData[foundX, 0].tileId = 0;
        float prevPathY = mapTileData[foundX, 0].gameObject.transform.position.y;
        float newPathY = prevPathY - pathOffset;
        mapTileData[foundX, 0].gameObject.transform.position = new Vector3(mapTileData[foundX, 0].gameObject.transform.position.x, newPathY);

        // Halts a path walk still in progress; no yield follows, so this method still reaches the
        // StartCoroutine that begins the new walk.
        StopAllCoroutines();

        // Path ids restart at 3 for the new walk.
        directionValue = 3;
        // Reset the map to its initial state
        for (int x = 1; x < mapTileData.GetLength(0) - 1; x++)
        {
            for (int y = 1; y < mapTileData.GetLength(1) - 1; y++)
            {
                UpdateMap(x, y, emptyPath, 0);
                
                float generatedXShift = (x + y)/2f;
                float generatedYShift = (x - y)/ 4f;
                
                // Snaps each tile back to its plain grid position, removing any pathOffset lift
                // from the previous path.
                mapTileData[x, y].gameObject.transform.position = new Vector3(generatedXShift, generatedYShift);

                mapTileData[x, y].tileType = MapTileData.TileType.EMPTY;

                // Tiles that held a unit have all their child objects hidden.
                if (mapTileData[x, y].objectInSpace != null)
                {
                    foreach (Transform child in mapTileData[x,y].gameObject.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
        }
        

        StartCoroutine(GeneratePath());
    }

    private IEnumerator GeneratePath()
    {
        // Next excludes its upper bound, so for width 12 the start column is 1 to 10, never a
        // border column; row 1 is the first row inside the border.
        curX = rand.Next(1, mapTileData.GetLength(0) - 1);
        curY = 1;
        // Kept so RegenerateMap can find and reset this portal tile later.
        foundX = curX;
        
        PathHandler.ClearPathCoordinates();
        // The top-row tile is a border tile with a looping hover tween, which is killed before it
        // is turned into the portal and moved by hand.
        DOTween.Kill(mapTileData[curX, curY-1].transform);
        
        mapTileData[curX, curY-1].spriteReference.sprite = portal;
        // A non-zero id makes the walker treat the portal as taken.
        mapTileData[curX, curY-1].tileId = 4;
        
        float prevPathY = mapTileData[curX, curY-1].gameObject.transform.position.y;
        float newPathY = prevPathY + pathOffset;
        mapTileData[curX, curY-1].gameObject.transform.position = new Vector3(mapTileData[curX, curY-1].gameObject.transform.position.x, newPathY);
        
        spriteToUse = downPath;
        alternateSprite = downPathAlternate;
        
        // Walks until the cursor passes the last interior row; for height 12 that is row 10, and
        // the loop ends when curY reaches 11.
        while (curY <= mapTileData.GetLength(1) - 2)
        {
            pathCounter++;
            
            CheckCurrentDirections();

            ChooseDirection();
            
            // ChangeDirection can already have pushed curY onto the bottom border row, and then
            // the tile is not redrawn, though the next line still marks it PATH.
            if (curY <= mapTileData.GetLength(1)-2)
            {
                UpdateMap(curX, curY, spriteToUse, directionValue, alternateSprite);
            }
            mapTileData[curX, curY].tileType = MapTileData.TileType.PATH;

            // Each step's tile gets the next id; CheckCurrentDirections takes one back when the
            // cursor is blocked so the same tile is redrawn with its own id.
            directionValue++;
            
            // Only downward travel advances the row here; sideways moves change curX in
            // CheckCurrentDirections, GoLeft or GoRight, and upward moves lower curY.
            if (curDirection == CurrentDirection.DOWN)
            {
                curY++;
            }
            yield return new WaitForSeconds(0.05f);
        }
        
        // Tiles enter the spatial hash only after the path has lifted them, so they are filed
        // under their final positions.
        foreach (MapTileData mapTile in mapTileData)
        {
            SpatialHashing.AddObject(mapTile.gameObject);
        }
        
        mapComplete?.Invoke();
    }
    
    /// <summary>
    /// Moves the cursor one cell in its current sideways direction when that cell is inside the
    /// border and still has id 0. Upward moves continue only while the diagonal cell on the side
    /// the path will resume is also free. When the cursor is not heading down and cannot move, it
    /// takes back the id increment, forces a turn and lowers the current tile by pathOffset.
    /// </summary>
    private void CheckCurrentDirections()
    {
        if (curDirection == CurrentDirection.LEFT && curX - 1 >= 1 && mapTileData[curX - 1, curY].tileId == 0)
        {
            curX--;
            return;
        }

        if (curDirection == CurrentDirection.RIGHT && curX + 1 <= mapTileData.GetLength(0)-2 && mapTileData[curX + 1, curY].tileId == 0)
        {
            curX++;
            return;
        }

        if (curDirection == CurrentDirection.UP && curY - 1 >= 1 && mapTileData[curX, curY - 1].tileId == 0)
        {
            if ((continueLeft && mapTileData[curX-1, curY-1].tileId == 0) || (continueRight && mapTileData[curX+1, curY-1].tileId == 0))
            {
                curY--;
                return;
            }

            directionValue--;
            forceDirectionChange = true;
            mapTileData[curX, curY].transform.position = new Vector3(mapTileData[curX, curY].transform.position.x, mapTileData[curX, curY].transform.position.y - pathOffset);
            return;
        }

        if (curDirection != CurrentDirection.DOWN)
        {
            directionValue--;
            forceDirectionChange = true;
            mapTileData[curX, curY].transform.position = new Vector3(mapTileData[curX, curY].transform.position.x, mapTileData[curX, curY].transform.position.y - pathOffset);
        }
    }
    
    private void ChooseDirection()
    {
        // With turnMinimum 3, calls made at counts 0, 1 and 2 only count up, unless a turn is
        // forced.
        if (currentCount < turnMinimum && !forceDirectionChange)
        {
            currentCount++;
            return;
        }
        
        // After the minimum, a turn happens on a coin flip, when forced, or once the count passes
        // 7; the count then restarts at 0 and the increment below makes it 1.
        if (rand.Next(0, 2) == 0 || forceDirectionChange || currentCount > 7)
        {
            currentCount = 0;
            forceDirectionChange = false;
            ChangeDirection();
        }

        currentCount++;
    }
    
    private void ChangeDirection()
    {
        // A value from 0 to 2: 0 can start a climb from sideways travel, 1 picks left from a
        // downward run, and 2 picks right.
        int random = rand.Next(0, 3);

        // Climbing needs room sideways and the three cells in the row above (up-left, up,
        // up-right) all untouched; otherwise a sideways run turns down.
        if ((random == 0 && curDirection == CurrentDirection.LEFT && curX - 1 > 0) || (random == 0 && curDirection == CurrentDirection.RIGHT && curX + 1 < mapTileData.GetLength(0)-1))
        {
            if (curY - 1 >= 1)
            {
                if (mapTileData[curX, curY - 1].tileId == 0 && mapTileData[curX - 1, curY - 1].tileId == 0 && mapTileData[curX + 1, curY - 1].tileId == 0)
                {
                    GoUp();
                    return;
                }
            }
        }

        // The corner sprite is drawn on the current tile, and then the cursor is moved down at
        // once, without the usual draw of the tile it leaves.
        if (curDirection == CurrentDirection.LEFT)
        {
            UpdateMap(curX, curY, leftDown, directionValue);
        }
        else if (curDirection == CurrentDirection.RIGHT)
        {
            UpdateMap(curX, curY, rightDown, directionValue);
        }
        
        if (curDirection == CurrentDirection.LEFT || curDirection == CurrentDirection.RIGHT)
        {
            curY++;
            spriteToUse = downPath;
            curDirection = CurrentDirection.DOWN;
            return;
        }
        
        // && binds tighter than ||, so this branch runs when both neighbours are inside the
        // border, or when a climb is waiting to resume sideways.
        if (curX - 1 > 0 && curX + 1 < mapWidth - 1 || (continueLeft || continueRight))
        {
            // A pending resume overrides the random pick; if the chosen neighbour is already
            // taken, the direction stays as it was and no sideways move is made.
            if (random == 1 && !continueRight || continueLeft)
            {
                if (mapTileData[curX - 1, curY].tileId == 0)
                {
                    if (continueLeft)
                    {
                        // Resuming left after a climb uses the right-down corner, and resuming
                        // right uses left-down, because the path enters from below.
                        spriteToUse = rightDown;
                        continueLeft = false;
                    }
                    else
                    {
                        spriteToUse = downLeft;
                    }
                    curDirection = CurrentDirection.LEFT;
                }
            }
            else
            {
                if (mapTileData[curX + 1, curY].tileId == 0)
                {
                    if (continueRight)
                    {
                        continueRight = false;
                        spriteToUse = leftDown;
                    }
                    else
                    {
                        spriteToUse = downRight;
                    }
                    curDirection = CurrentDirection.RIGHT;
                }
            }
        }
        else if (curX - 1 > 0)
        {
            spriteToUse = downLeft;
            curDirection = CurrentDirection.LEFT;
        }
        else if (curX + 1 < mapTileData.GetLength(0)-2)
        {
            spriteToUse = downRight;
            UpdateMap(curX, curY, downRight, directionValue);
            curDirection = CurrentDirection.RIGHT;
        }

        if (curDirection == CurrentDirection.LEFT)
        {
            GoLeft();
            return;
        }
        if (curDirection == CurrentDirection.RIGHT)
        {
            GoRight();
        }
    }
    
    /// <summary>
    /// Draws a corner on the current tile, remembers the sideways direction to resume, and moves
    /// the cursor up one row.
    /// </summary>
    private void GoUp()
    {
        if (curDirection == CurrentDirection.LEFT)
        {
            UpdateMap(curX, curY, downRight, directionValue);
            continueLeft = true;
        }
        else
        {
            UpdateMap(curX, curY, downLeft, directionValue);
            continueRight = true;
        }
        
        curDirection = CurrentDirection.UP;
        curY--;
        spriteToUse = downPath;
    }
    
    /// <summary>
    /// Draws the current tile with the pending sprite, steps left, and sets a straight sideways
    /// sprite for the next tile; GoRight mirrors it.
    /// </summary>
    private void GoLeft()
    {
        UpdateMap(curX, curY, spriteToUse, directionValue);
        curX--;
        spriteToUse = leftRight;
    }
    
    private void GoRight()
    {
        UpdateMap(curX, curY, spriteToUse, directionValue);
        curX++;
        spriteToUse = leftRight;
    }
    
    private void UpdateMap(int x, int y, Sprite sprite, int tileID, Sprite alternateSprite = null)
    {
        // Out-of-range coordinates are logged and ignored rather than thrown.
        if (x < 0 || x >= mapTileData.GetLength(0) || y < 0 || y >= mapTileData.GetLength(1))
        {
            Debug.LogError("UpdateMap: Coordinates are out of bounds.");
            return;
        }

        // The id is stored before the border check, so border tiles keep the real id while the
        // local value below drops to PATH (2).
        mapTileData[x, y].tileId = tileID;
        
        if (mapTileData[x, y].tileType == MapTileData.TileType.BORDER)
        {
            // PATH is 2, which is below 3, so border tiles are never lifted or recorded as path
            // coordinates.
            tileID = (int)MapTileData.TileType.PATH;
        }

        if (tileID >= 3)
        {
            mapTileData[x, y].tileType = MapTileData.TileType.PATH;
            
            Vector3 newPos = mapTileData[x, y].transform.position;
            // The height is computed from the grid, not added to the current one, so repeated
            // draws do not stack; x=5, y=3 gives 0.5 + 0.325 = 0.825.
            float yOffset = ((x - y) / 4f) + pathOffset;
            newPos.y = yOffset;

            mapTileData[x, y].transform.position = newPos;
            // Coordinates are appended in drawing order, which is the order PathHandler keeps them
            // in.
            PathHandler.AddPathCoordinate(newPos);
        }
 
        if (mapTileData[x, y].spriteReference != null)
        {
            mapTileData[x, y].spriteReference.sprite = sprite;
        }
    }
    
    private IEnumerator FadeInTile(SpriteRenderer tileRenderer, float duration)
    {
        float alpha = 0f;
        Color tileColor = tileRenderer.color;

        while (alpha < 1)
        {
            // Alpha rises by frame time over duration, so a 0.5 second fade at 60 frames per
            // second takes about 30 frames; the last value can slightly exceed 1.
            alpha += Time.deltaTime / duration;
            tileRenderer.color = new Color(tileColor.r, tileColor.g, tileColor.b, alpha);
            yield return null;
        }
    }
    
    private int pathCounter = 0;
    private int foundX;
    
    public Coroutine DecreaseMapSizesByOne()
    {
        // Both sides must be above 10, so a 12 by 12 map becomes 11 by 11, and null is returned
        // when the map is not shrunk.
        if (mapWidth <= 10 || mapHeight <= 10)
        {
            Debug.Log("Map size cannot be reduced further. Width or Height is already 10 or less.");
            return null;
        }

        if (mapWidth > 1 && mapHeight > 1)
        {
            // Stops any path walk or hover setup still running on this component before the sizes
            // change.
            StopAllCoroutines();
            
            mapWidth -= 1;
            mapHeight -= 1;

            // Returned so the wave sequence can wait for the whole rebuild.
            return StartCoroutine(RegenerateMapWithNewSize());
        }
        else
        {
            Debug.LogWarning("Map dimensions are too small to decrease further.");
        }
        return null;
    } 
    
    public IEnumerator RegenerateMapWithNewSize()
    {
        foreach (MapTileData data in mapTileData)
        {
            if (data.objectInSpace != null)
            {
                data.objectInSpace.SellUnitToRegen();
            }

            // Hover tweens are killed before the tiles are destroyed.
            data.StopHover();
        }

        yield return new WaitForSeconds(2f);
        
        foreach (MapTileData data in mapTileData)
        {
            // Removal must precede Destroy, since it reads the tile's component.
            SpatialHashing.RemoveObject(data.gameObject);
        }
        
        // Every tile was parented to this object in GenerateMap, so destroying the children
        // removes the whole grid.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        mapTileData = new MapTileData[mapWidth, mapHeight];

        yield return new WaitForSeconds(2f);

        mapTileData = new MapTileData[mapWidth, mapHeight];
        
        // GenerateMap finishes right after starting GeneratePath, so this completes once the tiles
        // exist; mapComplete fires when the path is done.
        yield return StartCoroutine(GenerateMap());
    }

    private enum CurrentDirection
    {
        LEFT,
        RIGHT,
        DOWN,
        /// <summary>
        /// Entered only through GoUp.
        /// </summary>
        UP,
    }
}
