using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host, as `dotnet run --project host` does, with a home folder
/// of its own so settings and saves start empty.</summary>
public class Play
{
    public readonly string Home = Path.Combine(Path.GetTempPath(), "keep-test-" + Guid.NewGuid().ToString("N"));
    public Game Game;

    public Play()
    {
        Directory.CreateDirectory(Home);
        Environment.SetEnvironmentVariable("HOME", Home);
        Game = new Game();
    }

    /// <summary>Runs the commands, one a line, and returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        return string.Concat(lines.Select(l => Game.Run(l)));
    }

    public string Show() { return Run("show"); }
    public int Count(string name) { return int.Parse(Run("count " + name).Trim()); }
}

public static class PlayExtensions
{
    /// <summary>The folder DataCommand keeps saved games in, under the test's home.</summary>
    public static string Saves(this Play play)
    {
        return Path.Combine(play.Home, "Library", "Application Support", "Keep", "Saves");
    }

    public static string SaveFile(this Play play, string name) { return Path.Combine(play.Saves(), name + "_sav.dat"); }

    /// <summary>Menu lines of the screen, without the music, sounds and game texts.</summary>
    public static string Menus(this Play play)
    {
        return string.Join("\n", play.Show().Split('\n').Where(l => l.StartsWith("menu") || l.StartsWith("  ")));
    }

    /// <summary>Starts the first scenario and places the keep in the middle of the map.</summary>
    public static void StartFarmlands(this Play play)
    {
        play.Run("click New Game", "click Scenarios", "click Play", "at 128 128", "down 0", "up 0");
    }
}

public static class SaveSetup
{
    /// <summary>Writes a saved game in DataCommand's format and loads it from the main menu: a fair way
    /// to set a match up. The sections follow the save file's order after the camera and the seed.</summary>
    public static void LoadMatch(this Play play, int seed, string resources, string buildings, string citizens = "",
        string troops = "", string enemyBuildings = "", string enemies = "", int scenario = 2, int continued = 1, int difficulty = 2,
        string times = "10$200")
    {
        Directory.CreateDirectory(play.Saves());
        File.WriteAllText(play.SaveFile("setup"), "128/128/40$" + seed + "$$$" + resources + "$" + buildings + "$" + citizens + "$" + troops + "$"
            + enemyBuildings + "$" + enemies + "$" + scenario + "$" + continued + "$1$" + times + "$" + difficulty + "\n");
        play.Run("click Load Game", "click setup", "click mLoadBtn");
    }

    public const string Keep = "127/127/Keep/Keep/0/0/0/0/";

    /// <summary>A private field of one of the game's objects, such as a unit's health.</summary>
    public static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
    }
    public const int Hunt = -78988, Farmlands = -23189;
}
