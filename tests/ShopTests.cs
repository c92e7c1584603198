/*
 * Tests the unit shop and tile placement: the card costs and hover description, holding one picked
 * unit at a time, placing it with a double click, and the refusals for taken tiles, path tiles and
 * too little money. Cards are pressed by their place in the shop, and the tiles used are the free
 * ones nearest the path.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Session;

public class ShopTests
{
    [Fact]
    public void The_shop_shows_a_card_a_unit_with_its_cost_and_hover_shows_the_description() => Play(s =>
    {
        s.StartGame();
        // Costs are read in the order FindObjectsOfType returns the cards.
        Assert.Equal(new[] { "100", "500", "200", "750", "200", "300" }, Object.FindObjectsOfType<UnitCard>().Select(c => c.unitCostText.text));
        // The 3 picks the third card, Franny, which is Prefab(2), as Pick also adds one to the
        // index.
        s.Do("hover UnitCard(Clone) 3");
        Assert.Equal(Prefab(2).unitData.description, Text("Description"));
        // Hovering anything that is not a card removes the Description object.
        s.Do("hover Money");
        Assert.False(Shown("Description"));
    });

    [Fact]
    public void A_pick_holds_the_unit_a_second_is_refused_and_Q_drops_it() => Play(s =>
    {
        s.StartGame();
        Assert.Contains("Selected unit: Francis", s.Pick(0));
        Assert.Same(Prefab(0), UnitHandler.CurrentUnitHeld);
        s.Pick(1);
        Assert.Same(Prefab(0), UnitHandler.CurrentUnitHeld);
        Assert.Equal("Cannot select a new unit until the current one is placed. Press Q to deselected the unit", Text("PopUp"));
        MapTileData tile = FreeTilesByThePath()[0];
        // One click only selects the tile; Place clicks twice to put the unit on it.
        s.Click(tile);
        Assert.Equal("selectedTile", tile.spriteReference.sprite.name);
        // Q unselects the tile as well as dropping the held unit.
        s.Do("key Q");
        Assert.Equal("unselectedTile", tile.spriteReference.sprite.name);
        Assert.Null(UnitHandler.CurrentUnitHeld);
        s.Pick(1);
        Assert.Same(Prefab(1), UnitHandler.CurrentUnitHeld);
    });

    [Fact]
    public void A_double_click_on_a_free_tile_places_the_held_unit() => Play(s =>
    {
        s.StartGame();
        MapTileData tile = FreeTilesByThePath()[0];
        UnitObject unit = s.Place(0, tile);
        // Francis costs 100, so 500 drops to 400.
        Assert.Equal("$400", Text("Money"));
        // A placed unit turns its tile to PATH, and that marks it as taken.
        Assert.Equal(MapTileData.TileType.PATH, tile.tileType);
        Assert.Equal("Francis(Clone)", unit.name);
        Assert.Same(tile.transform, unit.transform.parent);
        Assert.True(unit.gameObject.activeInHierarchy);
        // Every tile in the placed unit's range is tinted red.
        Assert.All(InputHandler.instance.tilesInRange, t => Assert.Equal(Color.red, t.spriteReference.color));
        Assert.Null(UnitHandler.CurrentUnitHeld);
        // The prefab stays inactive at the origin, and the scene holds a copy.
        Assert.False(Prefab(0).gameObject.activeInHierarchy);
        Assert.Equal(new Vector3(), Prefab(0).transform.position);
    });

    [Fact]
    public void A_taken_tile_or_the_path_takes_no_unit_and_a_click_on_a_placed_unit_drops_the_held_one() => Play(s =>
    {
        s.StartGame();
        MapTileData tile = FreeTilesByThePath()[0];
        UnitObject first = s.Place(0, tile);
        s.Pick(0);
        // The second Francis is refused on the taken tile and on the path, and the click on the
        // placed unit's tile drops it, so the last double click places nothing.
        s.Click(tile, 2);
        s.ClickAt(PathHandler.PathCoordinates[2], 2);
        s.Click(FreeTilesByThePath()[0], 2);
        Assert.Equal("$400", Text("Money"));
        Assert.Same(first, tile.objectInSpace);
        Assert.Single(GameObject.FindGameObjectsWithTag("Unit"));
    });

    [Fact]
    public void Short_of_money_nothing_is_placed_and_the_unit_is_dropped() => Play(s =>
    {
        s.StartGame();
        MapTileData tile = FreeTilesByThePath()[0];
        // Pinnybogs costs 750, more than 500, so Place returns null and the tile stays EMPTY.
        Assert.Null(s.Place(3, tile));
        Assert.Equal("$500", Text("Money"));
        Assert.Equal(MapTileData.TileType.EMPTY, tile.tileType);
        Assert.Equal("Not enough money to place this unit.", Text("PopUp"));
        Assert.Null(UnitHandler.CurrentUnitHeld);
    });
}
