/*
 * Both tests build a game through Play and then check a rule directly on the static map and
 * building state. The first reshapes part of the map's tile grid and asks Pathing for routes. The
 * second places a stone wall and then a gate on the same spot and reads the tiles, the building
 * list and the resources.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SaveSetup;

/// <summary>Rules the jobs rest on, run through the game's own classes.</summary>
public class RuleTests
{
    /// <summary>Frees a square of the main menu's map and walls off x = 110 from y = 95 to 125.</summary>
    static void Field(bool closed)
    {
        // Resetting the whole square first clears any wall left by an earlier call, so Field(true)
        // can follow Field(false). The border of 1 keeps routes inside the square.
        for (int x = 90; x < 131; x++)
            for (int y = 90; y < 131; y++)
                Arc.MapGen.Tileset[x, y] = x == 90 || y == 90 || x == 130 || y == 130 ? 1 : 0;
        // Open, the wall spans y = 95 to 125 and leaves gaps at 91 to 94 and 126 to 129. Closed,
        // it runs from 91 to 129 and meets the border on both sides.
        for (int y = closed ? 91 : 95; y < (closed ? 130 : 126); y++) Arc.MapGen.Tileset[110, y] = 6;
    }

    [Fact]
    public void PathingFindsItsWayRoundAWall()
    {
        new Play();
        Field(false);
        var pathing = new Pathing { Pos = new Vector2(100, 110), Dest = new Vector2(120, 110) };
        // The start (100,110) and the goal (120,110) lie on opposite sides of x = 110, within the
        // wall's span.
        Assert.True(pathing.CreatePath(7));
        Assert.Equal(new Vector2(100, 110), pathing.Path[0].Pos);
        Assert.All(pathing.Path, n => Assert.Equal(0, Arc.MapGen.Tileset[(int)n.Pos.x, (int)n.Pos.y]));
        Assert.Contains(pathing.Path, n => n.Pos.y < 95 || n.Pos.y > 125);
        var straight = new Pathing { Pos = new Vector2(100, 100), Dest = new Vector2(105, 100) };
        Assert.True(straight.CreatePath(7));
        // With nothing in between, the path holds only the start and the goal.
        Assert.Equal(new[] { straight.Pos, straight.Dest }, straight.Path.Select(n => n.Pos));

        Field(true);
        // The failed search also clears the earlier path.
        Assert.False(pathing.CreatePath(7));
        Assert.Null(pathing.Path);
    }

    [Fact]
    public void AGateIsPlacedOverAWallAndReplacesIt()
    {
        var play = new Play();
        play.LoadMatch(Farmlands, "100/100/100", Keep);
        // The click at 140 120 ends up on tile 139,119. The wall sets that tile to 6, the value
        // Field uses for walls.
        play.Run("over Defense Build Sprite", "down 0", "up 0", "over StoneWall Build Sprite", "down 0", "up 0", "at 140 120", "down 0", "up 0");
        Assert.Equal(6, Arc.MapGen.Tileset[139, 119]);
        play.Run("over Gate Build Sprite", "down 0", "up 0", "at 140 120", "down 0", "up 0");
        Assert.Equal(15, Arc.MapGen.Tileset[139, 119]);
        Assert.DoesNotContain(Arc.BuildCommand.Buildings.Take(Arc.BuildCommand.BuildCount), b => b.FKType == "StoneWall" && b.Placed);
        // Wall and gate together took 10 of the first resource and 21 of the third.
        Assert.Equal("90/100/79", string.Join("/", Arc.DataCommand.GameResources));
    }
}
