/*
 * Each test drives a game through Play with text commands such as clicks, keys and typing. It then
 * checks the pause state, the save files on disk and the menu lines that Menus returns. The save
 * tests write a save file by hand or make one through the Save Game menu. They load it from the
 * Load Game list, then compare the game's static state or the file text with what went in.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void EscapePausesAndResumeOrEscapeContinues()
    {
        var play = new Play();
        play.StartFarmlands();
        play.Run("key Escape");
        Assert.True(Arc.GameCommand.Paused);
        // Pausing also sets the camera's MouseLocked flag.
        Assert.True(Arc.CameraControl.MouseLocked);
        Assert.Contains("menu mUGUIResumeMenu", play.Menus());
        play.Run("click Resume Game");
        Assert.False(Arc.GameCommand.Paused);
        Assert.DoesNotContain("mUGUIResumeMenu", play.Menus());
        // A second Escape closes the resume menu it just opened and unpauses.
        play.Run("key Escape", "key Escape");
        Assert.False(Arc.GameCommand.Paused);
        Assert.DoesNotContain("mUGUIResumeMenu", play.Menus());
        play.Run("key Escape", "click Main Menu");
        Assert.Equal(GameState.MainMenu, Arc.GameCommand.CurrentState);
        Assert.Equal("menu mUGUIMainMenu", play.Menus().Split('\n').Where(l => l.StartsWith("menu")).Single());
        // Going back to the main menu removes the keep.
        Assert.Equal(0, play.Count("Keep"));
    }

    [Fact]
    public void SavedMatchIsRestoredByLoad()
    {
        var play = new Play();
        play.StartFarmlands();
        Vector2 tree = Arc.MapGen.Trees[0].Pos, rock = Arc.MapGen.Rocks[0].Pos;
        Directory.CreateDirectory(play.Saves());
        // Split on '$', the sections are: camera, seed, the first tree and rock, resources, two
        // buildings and one citizen. Next come the troops (type then position), an enemy building
        // (position then type), one enemy, the scenario, the continued flag, a 1, game time 42.5,
        // attack period 200 and difficulty. The citizen's 127/127 and 133/127 give the positions
        // of the keep and the woodcutter.
        string saved = "130/125/30$-23189$" + tree.x + "/" + tree.y + "/$" + rock.x + "/" + rock.y + "/$77/88/99$"
            + "127/127/Keep/Keep/0/0/0/0/133/127/Woodcutter/Labour/10/0/0/1/$128/126/127/127/133/127/$Troop/140/140/Archer/141/140/$"
            + "60/60/Crypt/$150/150/$1$1$1$42.5$200$2";
        File.WriteAllText(play.SaveFile("crafted"), saved + "\n");
        play.Run("key Escape", "click Load Game", "click mLoadBtn");

        Assert.Equal(GameState.Skirmish, Arc.GameCommand.CurrentState);
        Assert.Equal(-23189, Arc.MapGen.mapSeed);
        // The tree and rock listed in the save come back without game objects.
        Assert.False(Arc.MapGen.Trees[0].GameObj);
        Assert.False(Arc.MapGen.Rocks[0].GameObj);
        Assert.Equal(new[] { 77, 88, 99 }, Arc.DataCommand.GameResources);
        Assert.Equal(new[] { "Keep", "Woodcutter" }, Arc.BuildCommand.Buildings.Take(Arc.BuildCommand.BuildCount).Select(b => b.FKType));
        Assert.Equal(new[] { 10, 0, 0, 1 }, Arc.BuildCommand.Buildings[1].BuildCosts);
        Assert.Equal(4, Arc.MapGen.Tileset[133, 127]);
        Assert.Equal(1, Arc.CitizenCommand.CurrentPopulation);
        // The citizen's home and work are matched by position to the keep and the woodcutter.
        Assert.Same(Arc.BuildCommand.Buildings[0], Arc.CitizenCommand.Citizens[0].Home);
        Assert.Same(Arc.BuildCommand.Buildings[1], Arc.CitizenCommand.Citizens[0].Work);
        Assert.Equal(new[] { "Troop", "Archer" }, Arc.TroopCommand.Troops.Take(Arc.TroopCommand.CurrentArmy).Select(t => t.FKType));
        Assert.Equal("Crypt", Arc.EnemyBuildCommand.Buildings[0].FKType);
        Assert.Equal(1, Arc.EnemyBuildCommand.BuildCount);
        Assert.Equal(1, Arc.EnemyCommand.CurrentArmy);
        Assert.Equal(1, Arc.ScenarioStructure.ScenarioSelected);
        Assert.True(Arc.ScenarioStructure.ScenarioContinued);
        Assert.True(Arc.BuildCommand.KeepPlaced);
        Assert.Equal(2, Arc.GameCommand.Difficulty);
        Assert.InRange(Arc.GameCommand.GameTime, 42.5f, 42.6f);
        Assert.Equal(200, Arc.EnemyCommand.AttackTimePeriod);
        Assert.Contains("menu mUGUIArrowMenu", play.Menus());

        // Picking the Woodcutter from the Labour menu only makes an unplaced blueprint, so the
        // resave should hold the same buildings.
        play.Run("over Labour Build Sprite", "down 0", "up 0", "over Woodcutter Build Sprite", "down 0", "up 0");
        Assert.False(Arc.BuildCommand.CurrentBlueprint.Placed);
        play.Run("key Escape", "click Save Game", "type mInputField again", "click Save");
        string[] again = File.ReadAllText(play.SaveFile("again")).Trim().Split('$');
        string[] before = saved.Split('$');
        // Sections 0, 6 and 13 (the camera, the citizen line and the game time) are left out of
        // the comparison.
        foreach (int section in new[] { 1, 2, 3, 4, 5, 7, 8, 9, 10, 11, 12, 14, 15 }) Assert.Equal(before[section], again[section]);
        // The new save is listed first and selected, above the crafted one.
        Assert.Contains("row again (selected)\n  row crafted", play.Menus());
        play.Run("click Back");
        Assert.Contains("menu mUGUIResumeMenu", play.Menus());
    }

    [Fact]
    public void SavingOverAnExistingNameAsksFirst()
    {
        var play = new Play();
        play.StartFarmlands();
        play.Run("key Escape", "click Save Game", "type mInputField mine", "click Save");
        string first = File.ReadAllText(play.SaveFile("mine"));

        // The name "mine" is still in the field, so the second Save hits an existing file. The
        // wait lets the game move on, so the overwritten file can differ from the first.
        play.Run("wait 1", "click Save");
        Assert.Contains("gui TextUI(Clone) in SureButton: Overwrite?", play.Show());
        play.Run("over CancelButton", "down 0", "up 0");
        Assert.Equal(first, File.ReadAllText(play.SaveFile("mine")));
        Assert.DoesNotContain("Overwrite?", play.Show());

        play.Run("click Save", "over YesButton", "down 0", "up 0", "wait 0.1");
        Assert.NotEqual(first, File.ReadAllText(play.SaveFile("mine")));
        Assert.DoesNotContain("Overwrite?", play.Show());
        // Overwriting reuses the file instead of adding one.
        Assert.Single(Directory.GetFiles(play.Saves()));
    }

    [Fact]
    public void DeleteAsksForTheSelectedFileAndRebuildsTheList()
    {
        var play = new Play();
        Directory.CreateDirectory(play.Saves());
        // The contents are not a valid save; only the names and creation times matter here.
        File.WriteAllText(play.SaveFile("older"), "x\n");
        // The pause makes the two creation times differ, so newer lists above older.
        System.Threading.Thread.Sleep(50);
        File.WriteAllText(play.SaveFile("newer"), "x\n");
        play.Run("click Load Game", "click older");
        Assert.Contains("row newer\n  row older (selected)\n  text mText: " + File.GetCreationTime(play.SaveFile("older")), play.Menus());
        play.Run("click Del");
        Assert.Contains("text mText: Do you want to delete older?", play.Menus());
        play.Run("click Cancel");
        Assert.True(File.Exists(play.SaveFile("older")));
        // The second Del confirms the deletion.
        play.Run("click Del", "click Del");
        Assert.False(File.Exists(play.SaveFile("older")));
        string menus = play.Menus();
        // After rebuilding, the list selects the remaining file.
        Assert.Contains("row newer (selected)", menus);
        Assert.DoesNotContain("older", menus);
        Assert.DoesNotContain("mUGUIComfirmMenu", menus);

        // With the list empty, Load does nothing and the main menu stays.
        play.Run("click Del", "click Del", "click mLoadBtn");
        Assert.Equal(GameState.MainMenu, Arc.GameCommand.CurrentState);
        Assert.DoesNotContain("newer", play.Menus());
    }
}
