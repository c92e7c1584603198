/*
 * Starts a game through the menu, then checks the built 11×11 map, the path through it, the tile
 * hover animation and the money, health and wave counters. Each test runs inside Session.Play, so
 * the handlers' statics start fresh and the map is rebuilt for every test.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Session;

public class MapTests
{
    [Fact]
    public void The_map_is_built_with_a_path_from_the_portal_to_the_last_inner_row() => Play(s =>
    {
        s.StartGame();
        MapTileData[,] map = MapHandler.mapTileData;
        Assert.Equal(11, map.GetLength(0));
        Assert.Equal(11, map.GetLength(1));
        var path = PathHandler.PathCoordinates;
        // Maps a path point to the one grid tile whose position is within 0.01 of it; Single fails
        // the test if no tile or more than one tile matches.
        MapTileData Under(Vector2 p) => map.Cast<MapTileData>().Single(t => Vector2.Distance(t.transform.position, p) < 0.01f);

        // The portal column is the only x in row 0 whose tileId is 4, and the path starts on the
        // tile just inside it.
        int portalX = Enumerable.Range(0, 11).Single(x => map[x, 0].tileId == 4);
        Assert.Same(map[portalX, 1], Under(path[0]));
        // The last path point lies on row 9, the last inner row, because rows 0 and 10 are border.
        Assert.Equal(9, Enumerable.Range(0, 11).Single(y => Enumerable.Range(0, 11).Any(x => map[x, y] == Under(path[path.Count - 1]))));
        Assert.All(path, p => Assert.Equal(MapTileData.TileType.PATH, Under(p).tileType));
        for (int x = 0; x < 11; x++)
            for (int y = 0; y < 11; y++)
            {
                bool onPath = path.Any(p => Under(p) == map[x, y]), border = x == 0 || x == 10 || y == 0 || y == 10;
                // The row-10 tile under the path's last tile is exempt from the BORDER check and
                // only has to be non-EMPTY.
                if (y == 10 && map[x, 9] == Under(path[path.Count - 1]))
                    Assert.NotEqual(MapTileData.TileType.EMPTY, map[x, y].tileType); // marked PATH when the path turned into it
                else if (border)
                    Assert.Equal(MapTileData.TileType.BORDER, map[x, y].tileType);
                else if (!onPath)
                    Assert.Equal(MapTileData.TileType.EMPTY, map[x, y].tileType);
                // Every tile is registered in SpatialHashing and can be found again at its own
                // position.
                Assert.Same(map[x, y], SpatialHashing.QueryObjectWithinRange(map[x, y].transform.position, 0.01f));
            }
    });

    [Fact]
    public void Border_tiles_hover_and_inner_tiles_stay() => Play(s =>
    {
        s.StartGame();
        Vector3 border = Tile(10, 5).transform.position, inner = Tile(1, 5).transform.position;
        // Border tiles move on y within 0.25 s of game time, while inner tiles keep their height.
        s.Do("wait 0.25");
        Assert.NotEqual(border.y, Tile(10, 5).transform.position.y);
        Assert.Equal(inner.y, Tile(1, 5).transform.position.y);
    });

    [Fact]
    public void The_counters_follow_money_health_and_wave() => Play(s =>
    {
        s.StartGame();
        Assert.Equal(("$500", "100", "0"), (Text("Money"), Text("Health"), Text("Wave")));
        CurrencyHandler.RemoveMoney(120);
        // Taking 12.6 from 100 leaves 87.4, and the counter shows it as "87", without the
        // fraction.
        HealthHandler.RemoveHealth(12.6f);
        WaveHandler.SetWave(3);
        // The counters are read after a short wait, giving the game frames to update them.
        s.Do("wait 0.1");
        Assert.Equal(("$380", "87", "3"), (Text("Money"), Text("Health"), Text("Wave")));
    });
}
