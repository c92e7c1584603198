/*
 * Tests the upgrade panel of a placed unit: the three upgrade tracks with their rising costs and
 * top tier, refusal when money is short, upgrades kept to one unit, and selling. Money is traced
 * from the starting 500 less the unit's cost.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Session;

public class UpgradeTests
{
    /// <summary>
    /// Places Francis on the nearest free tile, then clicks that tile once to open its upgrade
    /// panel.
    /// </summary>
    static UnitObject PlacedFrancis(Session s)
    {
        UnitObject unit = s.Place(0, FreeTilesByThePath()[0]);
        s.Click(unit.GetComponentInParent<MapTileData>());
        return unit;
    }

    [Fact]
    public void Damage_upgrades_ask_each_tier_in_turn_up_to_the_top() => Play(s =>
    {
        s.StartGame();
        // 500 + 1100 − 100 for Francis leaves 1500, and the first damage tier at 100 brings it to
        // 1400 and damage from 10 to 15.
        CurrencyHandler.AddMoney(1100);
        UnitProperties.UnitStats stats = PlacedFrancis(s).unitProperties.unit;
        Assert.True(Shown("UpgradePanel"));
        Assert.Equal(("Cost: $100", "Cost: $150", "Cost: $200"), (Text("DamageCost"), Text("RangeCost"), Text("FireRateCost")));
        s.Do("press Damage");
        Assert.Equal(("$1400", 15f, 1, "Cost: $200"), (Text("Money"), stats.damage, stats.upgradeOneLevel, Text("DamageCost")));
        // The next two tiers cost 200 and 300 (1400 → 900) and bring damage to 25 at level 3, the
        // top.
        s.Do("press Damage", "press Damage");
        Assert.Equal(("$900", 25f, 3), (Text("Money"), stats.damage, stats.upgradeOneLevel));
        // At the top tier the button is disabled and both the label and the cost text say so.
        Assert.False(Named<Button>("Damage").interactable);
        Assert.Equal(("Max Damage", "Max Damage Upgrade"), (Text("DamageLabel"), Text("DamageCost")));
    });

    [Fact]
    public void Range_and_fire_rate_upgrades_change_their_own_stats() => Play(s =>
    {
        s.StartGame();
        CurrencyHandler.AddMoney(1000);
        UnitProperties.UnitStats stats = PlacedFrancis(s).unitProperties.unit;
        s.Do("press Range", "press FireRate");
        // 1500 − 150 for range − 200 for fire rate = 1050, and damage keeps its base 10.
        Assert.Equal(("$1050", 2f, 0.9f, 10f), (Text("Money"), stats.range, stats.fireRate, stats.damage));
        Assert.Equal(("Cost: $300", "Cost: $400"), (Text("RangeCost"), Text("FireRateCost")));
    });

    [Fact]
    public void Short_of_money_an_upgrade_changes_nothing() => Play(s =>
    {
        s.StartGame();
        // 500 − 350 − 100 for Francis leaves 50, short of the 100 the first damage tier costs.
        CurrencyHandler.RemoveMoney(350);
        UnitProperties.UnitStats stats = PlacedFrancis(s).unitProperties.unit;
        s.Do("press Damage");
        Assert.Equal(("$50", 10f, 0), (Text("Money"), stats.damage, stats.upgradeOneLevel));
        Assert.Equal("Not enough money to upgrade.", Text("PopUp"));
    });

    [Fact]
    public void Upgrading_one_unit_leaves_another_of_its_kind_alone() => Play(s =>
    {
        s.StartGame();
        UnitObject other = s.Place(0, FreeTilesByThePath()[1]);
        PlacedFrancis(s);
        s.Do("press Damage");
        Assert.Equal((10f, 0), (other.unitProperties.unit.damage, other.unitProperties.unit.upgradeOneLevel));
        // Neither the other placed Francis nor the prefab's data changes, so upgrades apply to one
        // unit only.
        Assert.Equal((10f, 0), (Prefab(0).unitData.unitProperties.unit.damage, Prefab(0).unitData.unitProperties.unit.upgradeOneLevel));
    });

    [Fact]
    public void Selling_pays_half_the_cost_and_half_the_reached_upgrade_price() => Play(s =>
    {
        s.StartGame();
        UnitObject unit = PlacedFrancis(s);
        MapTileData tile = unit.GetComponentInParent<MapTileData>();
        // Two damage tiers take 400 down to 100; selling pays half of Francis's 100 plus half of
        // the 200 tier reached, 50 + 100, for $250.
        s.Do("press Damage", "press Damage", "press Sell");
        Assert.Equal("$250", Text("Money"));
        Assert.Equal(MapTileData.TileType.EMPTY, tile.tileType);
        Assert.Null(tile.objectInSpace);
        Assert.True(unit == null);
        Assert.True(Shown("UnitCardPanel"));
        Assert.False(Shown("UpgradePanel"));
    });

    [Fact]
    public void Franny_without_upgrade_tracks_sells_for_half_its_cost() => Play(s =>
    {
        s.StartGame();
        UnitObject unit = s.Place(2, FreeTilesByThePath()[0]);
        s.Click(unit.GetComponentInParent<MapTileData>());
        s.Do("press Sell");
        // Franny costs 200: 500 − 200 = 300, and selling her adds half, 100, for $400.
        Assert.Equal("$400", Text("Money"));
        Assert.True(unit == null);
    });
}
