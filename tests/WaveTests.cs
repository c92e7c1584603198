/*
 * Xunit tests that drive the game through a Session and then read the static handlers
 * (EnemyHandler, WaveHandler, CurrencyHandler, HealthHandler, MapHandler) to check spawning,
 * movement, penalties at the path end, wave clearing, towers, projectiles, the laser, spikes and
 * the map changes every tenth wave. Each test runs inside Play's callback and calls StartGame
 * before placing units or starting waves. Scripted commands such as "move", "click", "press" and
 * "wait" are sent through Do. Statically imported helpers find scene objects and adjust enemy
 * kinds, and most assertions compare against values captured before a step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Session;

public class WaveTests
{
    [Fact]
    public void The_spawn_point_tints_under_the_mouse_and_a_click_starts_wave_one() => Play(s =>
    {
        s.StartGame();
        SpriteRenderer spawn = Named<SpriteRenderer>("SpawnPoint");
        // At 12,0 the pointer is over the spawn point and its renderer turns green; at 11,0 it is
        // off it and must go back to white.
        s.Do("move 12 0");
        Assert.Equal(Color.green, spawn.color);
        s.Do("move 11 0");
        Assert.Equal(Color.white, spawn.color);
        s.StartWave();
        Assert.Equal("1", Text("Wave"));
        Assert.False(spawn.gameObject.activeSelf);
        EnemyObject first = Assert.Single(EnemyHandler.ActiveEnemies);
        Assert.Equal("Enemies", first.transform.parent.name);
        // The portal is the only tile with tileId 4 in row 0, columns 0 to 10, and the first enemy
        // must appear within 0.1 of it.
        MapTileData portal = Enumerable.Range(0, 11).Select(x => Tile(x, 0)).Single(t => t.tileId == 4);
        Assert.True(Vector2.Distance(portal.transform.position, first.transform.position) < 0.1f);
        float longest = 0f;
        // The test steps thirty single frames and keeps the largest distance moved, which must
        // equal speed times Time.deltaTime to five places.
        for (int frame = 0; frame < 30; frame++)
        {
            Vector3 was = first.transform.position;
            s.Do("wait 0");
            longest = Mathf.Max(longest, Vector3.Distance(was, first.transform.position));
        }
        Assert.Equal(first.speed * Time.deltaTime, longest, 5);
        s.Do("wait 3");
        // After three seconds the enemy has passed at least two path points and is heading for the
        // coordinate at curNum - 1.
        Assert.True(first.curNum > 2);
        Assert.Equal((Vector3)PathHandler.PathCoordinates[first.curNum - 1], first.targetPosition);
        Assert.All(EnemyHandler.ActiveEnemies, e => Assert.Same(first.enemyType, e.enemyType));
    });

    [Fact]
    public void Each_wave_spends_a_budget_five_larger_and_every_third_wave_is_stronger() => Play(s =>
    {
        s.StartGame();
        for (int wave = 1; wave <= 3; wave++)
        {
            var spawned = new List<(EnemyProperties kind, float health, float speed, float damage)>();
            s.StartWave();
            // The check callback copies each active enemy's kind and stats, so they stay readable
            // after kill: true destroys the enemies.
            s.WaitForClearField(30, kill: true, check: () => spawned.AddRange(EnemyHandler.ActiveEnemies.Select(e => (e.enemyType, e.health, e.speed, e.damage))));

            // The first test showed that every enemy in a wave shares one kind, so one cost
            // applies to all. For example, wave 2 with cost 3 must spend 10 to 12, which is four
            // enemies.
            float cost = EnemyKinds().First(k => k.enemyProperties == spawned[0].kind).enemyCost;
            Assert.InRange(spawned.Count * cost, 5 * wave, 5 * wave + cost - 1);
            foreach (var (kind, health, speed, damage) in spawned)
                Assert.Equal(wave == 3, health > kind.enemyHealth && speed > kind.enemySpeed && damage > kind.enemyDamage);
            Assert.True(s.WaitFor(() => !WaveHandler.isWaveOngoing, 7));
        }
    });

    [Fact]
    public void Enemies_at_the_path_end_take_health_and_money() => Play(s =>
    {
        s.StartGame();
        s.StartWave();
        HashSet<EnemyObject> seen = s.WaitForClearField(90);
        // The run starts at 100 health and 500 money. Each enemy that escapes takes its damage,
        // and its scoreValue only if takesCurrencyOnEnd is set.
        Assert.Equal(100f - seen.Sum(e => e.damage), HealthHandler.CurrentHealth, 3);
        Assert.Equal(500f - seen.Where(e => e.enemyType.takesCurrencyOnEnd).Sum(e => e.enemyType.scoreValue), CurrencyHandler.CurrentMoney);
        // Every enemy that was seen must have been destroyed by the end.
        Assert.True(seen.All(e => e == null));
    });

    [Fact]
    public void The_wave_ends_five_seconds_after_the_field_is_clear_and_tells_the_units() => Play(s =>
    {
        s.StartGame();
        OneToughEnemyAWave(1f);
        // A cost of 2.5 against the wave-1 budget of 5 gives exactly two enemies, which are
        // indexed 0 and 1 below.
        EnemyKinds().ForEach(kind => kind.enemyCost = 2.5f);
        int cleared = 0;
        WaveGeneration.waveClear += () => cleared++;
        s.StartWave();
        Assert.True(s.WaitFor(() => EnemyHandler.enemyToSpawn <= 0, 3));
        EnemyObject first = EnemyHandler.ActiveEnemies[0];
        // The frozen second enemy keeps the field occupied after the first one dies.
        EnemyHandler.ActiveEnemies[1].speed = 0f;
        float money = CurrencyHandler.CurrentMoney;
        // The second hit on a dead enemy must not pay its currencyValue again or change the alive
        // count.
        first.TakeDamage(1e6f);
        first.TakeDamage(1e6f);
        Assert.Equal(money + first.enemyType.currencyValue, CurrencyHandler.CurrentMoney);
        Assert.Equal(1, EnemyCounter.enemiesAlive);
        // While one enemy is still alive, six seconds pass with neither an end message nor a
        // waveClear event.
        Assert.DoesNotContain("has ended", s.Do("wait 6"));
        Assert.Equal(0, cleared);
        // waveClear fires within 0.1 s of the last kill. The end message appears only between 4.5
        // and about 5.2 s after that.
        s.WaitForClearField(1, kill: true);
        s.Do("wait 0.1");
        Assert.Equal(1, cleared);
        Assert.DoesNotContain("has ended", s.Do("wait 4.5"));
        Assert.Contains("Wave 1 has ended.", s.Do("wait 0.6"));
        Assert.True(Named<SpriteRenderer>("SpawnPoint") != null);
        s.StartWave();
        Assert.Equal("2", Text("Wave"));
    });

    [Fact]
    public void Towers_by_the_path_kill_enemies_for_their_reward() => Play(s =>
    {
        s.StartGame();
        CurrencyHandler.AddMoney(1000);
        foreach (int card in new[] { 0, 2, 4, 5 })
            s.Place(card, FreeTilesByThePath()[0]);
        s.Do("click 5 -3");
        // Starting money is 500, so 1500 falls to 700, which means the four placements and the
        // click spent 800.
        Assert.Equal(700f, CurrencyHandler.CurrentMoney);
        s.StartWave();
        HashSet<EnemyObject> seen = s.WaitForClearField(90);
        List<EnemyObject> killed = seen.Where(e => e.health <= 0).ToList();
        Assert.NotEmpty(killed);
        // The check is a lower bound: kill rewards are added and escape penalties are taken off,
        // and any other income only raises the total.
        Assert.True(CurrencyHandler.CurrentMoney >= 700f + killed.Sum(e => e.enemyType.currencyValue) - seen.Except(killed).Sum(e => e.enemyType.takesCurrencyOnEnd ? e.enemyType.scoreValue : 0));
    });

    [Fact]
    public void A_bullet_hits_its_target_and_a_shell_every_enemy_near_the_blast() => Play(s =>
    {
        s.StartGame();
        CurrencyHandler.AddMoney(1000);
        foreach (int card in new[] { 0, 5 })
        {
            UnitObject unit = s.Place(card, FreeTilesByThePath()[0]);
            // With the turret off, only the shot built by hand below can do damage.
            unit.GetComponent<UnitTurrent>().enabled = false;
            Vector3 at = unit.transform.position + new Vector3(2f, 0f);
            // Two enemies sit 0.3 apart at the target point and a third sits 3 units away.
            EnemyObject[] enemies = { Spawn(at), Spawn(at + new Vector3(0.3f, 0f)), Spawn(at + new Vector3(3f, 0f)) };
            GameObject shot = Object.Instantiate(unit.GetComponent<UnitTurrent>().bulletPrefab, unit.transform.position, Quaternion.identity);
            shot.transform.SetParent(unit.transform);
            shot.GetComponent<Bullets>().Seek(enemies[0].transform);
            s.Do("wait 0.05");
            Quaternion turn = shot.transform.rotation;
            // The shot turns only about the z axis, so it aims in the 2D plane.
            Assert.True(turn.x == 0f && turn.y == 0f && turn.z != 0f);
            s.Do("wait 1");
            float[] lost = enemies.Select(e => e.enemyType.enemyHealth - e.health).ToArray();
            // Card 0 damages only its target, by 10. Card 5 also damages the enemy 0.3 away, but
            // not the one 3 units off.
            Assert.Equal(card == 0 ? new[] { 10f, 0f, 0f } : new[] { 10f, 10f, 0f }, lost);
            Assert.True(shot == null);
        }
    });

    static EnemyObject Spawn(Vector3 at)
    {
        EnemyObject enemy = Object.Instantiate(EnemyKinds()[3].enemyUnit, at, Quaternion.identity).GetComponent<EnemyObject>();
        enemy.speed = 0f;
        return enemy;
    }

    [Fact]
    public void The_laser_burns_and_slows_its_target_and_lets_it_go_at_full_speed() => Play(s =>
    {
        s.StartGame();
        OneToughEnemyAWave(10000f);
        UnitObject franny = s.Place(2, FreeTilesByThePath()[0]);
        s.StartWave();
        EnemyObject enemy = EnemyHandler.ActiveEnemies[0];
        float full = enemy.speed;
        Assert.True(s.WaitFor(() => enemy.speed < full, 30));
        // While the enemy is being burned, the laser holds it at 60% of its full speed.
        Assert.Equal(full * 0.6f, enemy.speed, 4);
        Assert.InRange(10000f - enemy.health, 0.4f, 27f * 0.1f + 0.5f);
        Assert.True(franny.GetComponent<LineRenderer>().enabled);
        // Moving the enemy out of range should restore its full speed and switch off the beam
        // within 0.6 s.
        enemy.transform.position = new Vector3(-30f, 0f);
        s.Do("wait 0.6");
        Assert.Equal(full, enemy.speed);
        Assert.False(franny.GetComponent<LineRenderer>().enabled);
    });

    [Fact]
    public void The_spreader_lays_spikes_on_free_path_tiles_and_a_spike_hurts_the_first_enemy_over_it() => Play(s =>
    {
        s.StartGame();
        OneToughEnemyAWave(10000f);
        CurrencyHandler.AddMoney(100);
        UnitObject spreader = s.Place(1, FreeTilesByThePath()[0]);
        s.Do("wait 0.1");
        Spike[] spikes = Object.FindObjectsOfType<Spike>();
        Assert.NotEmpty(spikes);
        // Every spike must lie on an empty path tile within 2 units of the spreader and deal 30
        // damage.
        List<MapTileData> inRange = SpatialHashing.TilesInRange(spreader.transform.position, 2f);
        Assert.All(spikes, spike =>
        {
            MapTileData tile = spike.GetComponentInParent<MapTileData>();
            Assert.True(tile.tileType == MapTileData.TileType.PATH && tile.objectInSpace == null && tile.HasSpike() && inRange.Contains(tile));
            Assert.Equal(30f, spike.damage);
        });
        s.StartWave();
        EnemyObject enemy = EnemyHandler.ActiveEnemies[0];
        Assert.True(s.WaitFor(() => enemy.health < 10000f, 30));
        s.Do("wait 0.1");
        // Each spike that is used up is destroyed and costs 30 health; for example, two used
        // spikes leave 9940.
        Assert.Equal(10000f - 30f * spikes.Count(spike => spike == null), enemy.health);
    });

    [Fact]
    public void Every_tenth_wave_waits_for_its_last_enemy_then_shrinks_or_rebuilds_the_map_and_sells_the_units_back() => Play(s =>
    {
        s.StartGame();
        CurrencyHandler.AddMoney(1000);
        foreach (int wave in new[] { 10, 20 })
        {
            UnitObject unit = s.Place(0, FreeTilesByThePath()[0]);
            unit.GetComponent<UnitTurrent>().enabled = false;
            MapTileData tile = unit.GetComponentInParent<MapTileData>();
            // The tile is clicked to select the unit before Damage is pressed.
            s.Click(tile);
            s.Do("press Damage", "click 5 -3");
            // Setting the wave to one less makes the next StartWave run wave 10 or 20.
            WaveHandler.SetWave(wave - 1);
            int built = s.MapsBuilt;
            float money = CurrencyHandler.CurrentMoney;
            s.StartWave();
            HashSet<EnemyObject> killed = s.WaitForClearField(30, kill: true, check: () => Assert.True(unit != null));
            Assert.True(killed.Count > 1);
            Assert.True(s.WaitFor(() => !WaveHandler.isWaveOngoing, 15));
            // On top of the kill rewards, these waves also pay fixed sums of 80 and 50.
            Assert.Equal(money + killed.Sum(e => e.enemyType.currencyValue) + 80f + 50f, CurrencyHandler.CurrentMoney);
            Assert.True(unit == null);
            Assert.Equal((10, 10), (MapHandler.mapTileData.GetLength(0), MapHandler.mapTileData.GetLength(1)));
            // After wave 20 the old tile still exists and is empty; after wave 10 that is not
            // true.
            Assert.Equal(wave == 20, tile != null && tile.objectInSpace == null);
            s.StartWave();
            Assert.Equal($"{wave + 1}", Text("Wave"));
            // The next wave must still spawn at the portal, now in a row ten tiles wide. A rebuilt
            // map is then counted within five seconds.
            MapTileData portal = Enumerable.Range(0, 10).Select(x => Tile(x, 0)).Single(t => t.tileId == 4);
            Assert.True(Vector2.Distance(portal.transform.position, EnemyHandler.ActiveEnemies[0].transform.position) < 0.1f);
            Assert.True(s.WaitFor(() => s.MapsBuilt > built, 5));
            // The spatial hash must list exactly the 100 tiles of the new map.
            List<MapTileData> listed = SpatialHashing.TilesInRange(new Vector2(5f, 0f), 10f);
            Assert.True(listed.Count == 100 && MapHandler.mapTileData.Cast<MapTileData>().All(listed.Contains));
            s.WaitForClearField(30, kill: true);
            Assert.True(s.WaitFor(() => !WaveHandler.isWaveOngoing, 10));
        }
    });
}
