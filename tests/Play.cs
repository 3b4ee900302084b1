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
