using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One player run, started fresh for each test: the body runs in a load context of its own, so the
/// game's statics and the stand-in's start anew, as Unity's domain reload gives each play.
/// </summary>
public class Session
{
    static readonly string[] Isolated = { "Tests", "Player", "Game", "UnityEngine" };

    readonly StringWriter output = new StringWriter();
    public readonly Player Player;
    public int MapsBuilt;

    public Session()
    {
        Console.SetOut(output);
        Player = new Player();
        MapHandler.mapComplete += () => MapsBuilt++;
    }

    public static void Play(Action<Session> body)
    {
        TextWriter console = Console.Out;
        var context = new Fresh();
        try
        {
            Assembly tests = context.LoadFromAssemblyName(typeof(Session).Assembly.GetName());
            Type type = tests.GetType(body.Method.DeclaringType.FullName);
            MethodInfo method = type.GetMethod(body.Method.Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            object target = method.IsStatic ? null : type.GetField("<>9", BindingFlags.Static | BindingFlags.Public)?.GetValue(null) ?? Activator.CreateInstance(type);
            method.Invoke(target, new[] { Activator.CreateInstance(tests.GetType(nameof(Session))) });
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            Console.SetOut(console);
            context.Unload();
        }
    }

    class Fresh : AssemblyLoadContext
    {
        public Fresh() : base(isCollectible: true) { }

        protected override Assembly Load(AssemblyName name) =>
            Isolated.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
            Player.Do(command);
        return output.ToString().Substring(start);
    }

    /// <summary>Play from the menu, then wait until the map and its path are built.</summary>
    public void StartGame()
    {
        int built = MapsBuilt;
        Do("press Play", "wait 4");
        Assert.True(WaitFor(() => MapsBuilt > built, 10));
    }

    public static MapTileData Tile(int x, int y) => MapHandler.mapTileData[x, y];

    /// <summary>Inner tiles that are EMPTY, nearest the path first.</summary>
    public static List<MapTileData> FreeTilesByThePath()
    {
        var free = new List<MapTileData>();
        foreach (MapTileData tile in MapHandler.mapTileData)
            if (tile.tileType == MapTileData.TileType.EMPTY)
                free.Add(tile);
        return free.OrderBy(t => PathHandler.PathCoordinates.Min(p => Vector2.Distance(p, t.transform.position))).ToList();
    }

    /// <summary>Clicks where the game's snapping lands on the tile: a quarter unit above its centre.</summary>
    public string Click(MapTileData tile, int times = 1) => ClickAt((Vector2)tile.transform.position + new Vector2(0f, 0.25f), times);

    public string ClickAt(Vector2 p, int times = 1) => Do(Enumerable.Repeat(FormattableString.Invariant($"click {p.x} {p.y}"), times).ToArray());

    /// <summary>Picks the unit from its shop card (0 Francis, 1 Spreader, 2 Franny, 3 Pinnybogs, 4 Jimbo, 5 Kirk).</summary>
    public string Pick(int card) => Do($"press UnitCard(Clone) {card + 1}");

    public UnitObject Place(int card, MapTileData tile)
    {
        Pick(card);
        Click(tile, 2);
        return tile.objectInSpace;
    }

    public string StartWave() => Do("click 12 0.25");

    /// <summary>Runs frames until the condition holds, for at most that many seconds of game time.</summary>
    public bool WaitFor(Func<bool> condition, float seconds)
    {
        for (float waited = 0f; !condition(); waited += 0.1f)
        {
            if (waited > seconds)
                return false;
            Do("wait 0.1");
        }
        return true;
    }

    /// <summary>Waits until the wave has spawned all its enemies and none is left, running the check before
    /// each step; returns every enemy seen.</summary>
    public HashSet<EnemyObject> WaitForClearField(float seconds, bool kill = false, Action check = null)
    {
        var seen = new HashSet<EnemyObject>();
        Assert.True(WaitFor(() =>
        {
            check?.Invoke();
            seen.UnionWith(EnemyHandler.ActiveEnemies);
            if (kill)
                EnemyHandler.ActiveEnemies.ToList().ForEach(e => e.TakeDamage(1e6f));
            return EnemyHandler.enemyToSpawn <= 0 && EnemyHandler.ActiveEnemies.Count == 0;
        }, seconds));
        return seen;
    }

    public static UnitObject Prefab(int card) => Named<UnitShopHandler>("Shop").Units[card].unitPrefab;

    /// <summary>The scene's EnemyData, in the order that the hoards index them.</summary>
    public static List<EnemyData> EnemyKinds() =>
        (List<EnemyData>)typeof(EnemyHandler).GetField("spawnableEnemies", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(EnemyHandler.Instance);

    /// <summary>Makes every wave one enemy that holds out long: each kind costs the first budget and has that health.</summary>
    public static void OneToughEnemyAWave(float health)
    {
        foreach (EnemyData kind in EnemyKinds())
        {
            kind.enemyCost = 5;
            kind.enemyProperties.enemyHealth = health;
        }
    }

    public static T Named<T>(string name) where T : Component => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);

    public static string Text(string name) => Named<TMPro.TextMeshProUGUI>(name)?.text ?? Named<UnityEngine.UI.Text>(name)?.text;

    public static bool Shown(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == name);
}
