/*
 * Checks building, resources, citizen work and how a match ends, by loading matches with LoadMatch
 * or StartFarmlands and scripting the mouse and keys through Play.Run. Building strings give x, y,
 * type, category and four numbers, and the first three numbers match the wood, food and stone
 * costs seen in the resource checks. Results are read from the shared Arc state: the building
 * slots of BuildCommand, DataCommand.GameResources, CitizenCommand and the pause flag and state of
 * GameCommand.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SaveSetup;

public class MatchTests
{
    /// <summary>
    /// Returns the stock in the slash-separated wood/food/stone form that the resource strings use,
    /// such as "40/50/10".
    /// </summary>
    static string Resources(Play play) { return string.Join("/", Arc.DataCommand.GameResources); }
    /// <summary>
    /// Counts placed buildings among the first BuildCount slots only.
    /// </summary>
    static int Placed() { return Arc.BuildCommand.Buildings.Take(Arc.BuildCommand.BuildCount).Count(b => b.Placed); }

    [Fact]
    public void TheKeepIsPlacedFirstAndBringsThreeCitizens()
    {
        var play = new Play();
        // Before the keep stands, opening Labour shows no building sprites. Placing the keep at
        // (128, 128) adds three citizens and lets the category open.
        play.Run("click New Game", "click Scenarios", "click Play", "over Labour Build Sprite", "down 0", "up 0");
        Assert.Equal(0, play.Count("Woodcutter Build Sprite"));
        play.Run("at 128 128", "down 0", "up 0");
        Assert.True(Arc.BuildCommand.KeepPlaced);
        Assert.Equal(3, play.Count("Citizen"));
        play.Run("over Labour Build Sprite", "down 0", "up 0");
        Assert.Equal(1, play.Count("Woodcutter Build Sprite"));
    }

    [Fact]
    public void BuildBarOpensCategoriesAndShowsTooltips()
    {
        var play = new Play();
        play.StartFarmlands();
        play.Run("over Labour Build Sprite", "down 0", "up 0");
        Assert.Equal(3, new[] { "Woodcutter", "Stonecutter", "House" }.Sum(b => play.Count(b + " Build Sprite")));
        play.Run("over Stonecutter Build Sprite", "wait 0.1");
        Assert.Contains("gui TextUI(Clone) in InfoBox: Stonecutter / 20 Wood\n", play.Show());
        // Clicking an open category again closes it.
        play.Run("over Labour Build Sprite", "down 0", "up 0", "wait 0.1");
        Assert.Equal(0, play.Count("Woodcutter Build Sprite"));
        play.Run("over Defense Build Sprite", "down 0", "up 0");
        Assert.Equal(3, new[] { "Baracks", "StoneWall", "Gate" }.Sum(b => play.Count(b + " Build Sprite")));
        // Opening another category closes the one that was open.
        play.Run("over Farming Build Sprite", "down 0", "up 0", "wait 0.1");
        Assert.Equal(0, play.Count("Gate Build Sprite"));
        Assert.Equal(1, play.Count("Farm Build Sprite"));
        play.Run("over Food Resource Sprite", "wait 0.1");
        Assert.Contains("gui TextUI(Clone) in InfoBox: Food\n", play.Show());
    }

    [Fact]
    public void ABuildingIsPlacedOnFreeLandWhenItsCostsArePaid()
    {
        var play = new Play();
        play.StartFarmlands();
        play.Run("over Labour Build Sprite", "down 0", "up 0", "over Woodcutter Build Sprite", "down 0", "up 0");
        Assert.Equal("Woodcutter", Arc.BuildCommand.CurrentBlueprint.FKType);
        play.Run("at 128 128", "down 0", "up 0");
        Assert.Equal(1, Placed());
        play.Run("at 135 128", "down 0", "up 0");
        Assert.Equal(2, Placed());
        Assert.Equal("40/50/10", Resources(play));
        Assert.Contains("gui Wood Resource Text in Wood Resource Display: 40", play.Show());
        play.Run("at 142 128", "down 0", "up 0");
        Assert.Equal(3, Placed());
        // Each successful placement adds one to Placed, and the blueprint stays selected for the
        // next placement.
        Assert.Equal("Woodcutter", Arc.BuildCommand.CurrentBlueprint.FKType);

        // With 30 wood left, the barracks is not placed and the stock does not change.
        play.Run("over Defense Build Sprite", "down 0", "up 0", "over Baracks Build Sprite", "down 0", "up 0", "at 150 128", "down 0", "up 0");
        Assert.Equal(3, Placed());
        Assert.Equal("30/50/10", Resources(play));
        // A right click drops the blueprint, after which every counted building is a placed one.
        play.Run("down 1", "up 1");
        Assert.Null(Arc.BuildCommand.CurrentBlueprint);
        Assert.Equal(Arc.BuildCommand.BuildCount, Placed());
    }

    [Fact]
    public void AWallIsDraggedAlongTheLongerAxisUntilStoneRunsOut()
    {
        var play = new Play();
        play.LoadMatch(Farmlands, "100/100/12", Keep);
        play.Run("over Defense Build Sprite", "down 0", "up 0", "over StoneWall Build Sprite", "down 0", "up 0");
        // One wall costs one stone, so 12 falls to 11.
        play.Run("at 140 120", "down 0", "up 0");
        Assert.Equal(11, Arc.DataCommand.GameResources[2]);
        // The drag spans 15 tiles in x and 2 in y, so the wall runs along x. It stops after 11
        // more pieces, when stone reaches 0, which makes 12 walls in all.
        play.Run("at 130 118", "down 0", "at 145 120", "wait 0.1", "up 0");
        var walls = Arc.BuildCommand.Buildings.Take(Arc.BuildCommand.BuildCount).Where(b => b.Placed && b.FKType == "StoneWall").ToList();
        Assert.Equal(12, walls.Count);
        Assert.Equal(0, Arc.DataCommand.GameResources[2]);
        Assert.All(walls.Skip(1), w => Assert.InRange(w.Pos.x, 129, 143));
        Assert.All(walls.Skip(1), w => Assert.Equal(117, w.Pos.y));
        Assert.False(Arc.BuildCommand.PlacingWall);

        // R turns the gate blueprint to GateRight and back again.
        play.Run("over Gate Build Sprite", "down 0", "up 0", "at 150 140", "key R");
        Assert.Equal("GateRight", Arc.BuildCommand.CurrentBlueprint.FKType);
        play.Run("key R");
        Assert.Equal("Gate", Arc.BuildCommand.CurrentBlueprint.FKType);
    }

    [Fact]
    public void BuildingWindowDismantlesAndTrainsOneTroopAClick()
    {
        var play = new Play();
        // The entries are the keep, a woodcutter at (120, 127), the barracks at (133, 127) and a
        // woodcutter at (140, 127).
        play.LoadMatch(Hunt, "100/100/100", Keep + "120/127/Woodcutter/Labour/10/0/0/1/133/127/Baracks/Defense/50/0/20/0/140/127/Woodcutter/Labour/10/0/0/1/");
        play.Run("at 133 127", "down 0", "up 0", "over Build Troop Sub", "down 0", "up 0");
        Assert.Equal("Troop", Arc.TroopCommand.Troops.Single(t => t != null).FKType);
        // A troop costs 5 food and 1 stone, and an archer 2 wood and 8 food, so 100/100/100
        // becomes 100/95/99 and then 98/87/99.
        Assert.Equal("100/95/99", Resources(play));
        play.Run("over Build Archer Sub", "down 0", "up 0");
        Assert.Equal(2, Arc.TroopCommand.CurrentArmy);
        Assert.Equal("98/87/99", Resources(play));
        play.Run("over Dismantle Sub", "down 0", "up 0");
        // Dismantling returns 38 wood and 15 stone, about three quarters of the barracks' 50 wood
        // and 20 stone, and it clears the barracks' tile to 0.
        Assert.Equal("136/87/114", Resources(play));
        Assert.Equal(0, play.Count("Baracks"));
        Assert.Equal(0, Arc.MapGen.Tileset[133, 127]);
        play.Run("at 120 127", "down 0", "up 0", "over Dismantle Sub", "down 0", "up 0");
        // After both dismantles, the keep and the last woodcutter are renumbered 0 and 1, and the
        // two freed slots are null.
        Assert.Equal(new[] { 0, 1 }, Arc.BuildCommand.Buildings.Take(Arc.BuildCommand.BuildCount).Select(b => b.BuildIndex));
        Assert.Equal(new FKBuild[] { null, null }, Arc.BuildCommand.Buildings.Skip(2).Take(2));
    }

    [Fact]
    public void CitizensTakeTheNearestJobsAndBringResourcesHome()
    {
        var play = new Play();
        // The house costs 20 wood and 30 food, so 500/500/500 becomes 480/470/500 and the
        // population reaches 3.
        play.LoadMatch(Farmlands, "500/500/500", Keep + "133/127/Woodcutter/Labour/10/0/0/1/123/127/Stonecutter/Labour/20/0/0/2/127/133/Farm/Farming/25/0/0/2/");
        int trees = Arc.MapGen.Trees.Take(Arc.MapGen.TreeCount).Count(t => t.GameObj);
        play.Run("over Labour Build Sprite", "down 0", "up 0", "over House Build Sprite", "down 0", "up 0", "at 127 121", "down 0", "up 0");
        Assert.Equal(3, Arc.CitizenCommand.CurrentPopulation);
        Assert.Equal("480/470/500", Resources(play));
        play.Run("wait 1");
        Assert.All(Arc.CitizenCommand.Citizens.Take(3), c => Assert.NotNull(c.Work));
        play.Run("wait 100");
        int wood = Arc.DataCommand.GameResources[0] - 480, food = Arc.DataCommand.GameResources[1] - 470, stone = Arc.DataCommand.GameResources[2] - 500;
        // Wood arrives in loads of 6, and food and stone in loads of 5. At least six wood loads
        // (36) must arrive in 100 seconds, and trees are used up.
        Assert.True(wood >= 36 && wood % 6 == 0, "wood " + wood);
        Assert.True(food > 0 && food % 5 == 0, "food " + food);
        Assert.True(stone > 0 && stone % 5 == 0, "stone " + stone);
        Assert.True(Arc.MapGen.Trees.Take(Arc.MapGen.TreeCount).Count(t => t.GameObj) < trees);

        FKBuild woodcutters = Arc.BuildCommand.Buildings[1];
        FKCitizen woodcutter = Arc.CitizenCommand.Citizens.First(c => c.Work == woodcutters);
        // The right click drops the blueprint. After the woodcutters' building is dismantled, its
        // worker is no longer assigned to that building 15 seconds later.
        play.Run("down 1", "up 1", "at 133 127", "down 0", "up 0", "over Dismantle Sub", "down 0", "up 0", "wait 15");
        Assert.NotSame(woodcutters, woodcutter.Work);
    }

    [Fact]
    public void CuttersFindingEveryTreeAndRockTakenLookAgainUntilOneIsFree()
    {
        var play = new Play();
        play.LoadMatch(Farmlands, "500/500/500", Keep + "133/127/Woodcutter/Labour/10/0/0/1/123/127/Stonecutter/Labour/20/0/0/2/");
        FKObj[] trees = Arc.MapGen.Trees.Take(Arc.MapGen.TreeCount).ToArray(), rocks = Arc.MapGen.Rocks.Take(Arc.MapGen.RockCount).ToArray();
        // Every tree and rock is marked as worked, so the cutters find nothing, and after 10
        // seconds the stock shows only the house's cost.
        foreach (FKObj taken in trees.Concat(rocks)) taken.Worker = true;
        play.Run("over Labour Build Sprite", "down 0", "up 0", "over House Build Sprite", "down 0", "up 0", "at 127 121", "down 0", "up 0", "down 1", "up 1", "wait 10");
        Assert.Equal("480/470/500", Resources(play));
        // Freeing the live tree nearest the woodcutter and the rock nearest the stonecutter lets
        // the cutters, searching again, gather within 40 seconds.
        trees.Where(t => t.GameObj).OrderBy(t => Vector2.Distance(t.Pos, new Vector2(133, 127))).First().Worker = false;
        rocks.Where(r => r.GameObj).OrderBy(r => Vector2.Distance(r.Pos, new Vector2(123, 127))).First().Worker = false;
        play.Run("wait 40");
        Assert.True(Arc.DataCommand.GameResources[0] > 480, Resources(play));
        Assert.True(Arc.DataCommand.GameResources[2] > 500, Resources(play));
    }

    [Fact]
    public void MeetingEveryObjectiveWinsAndResumeContinues()
    {
        var play = new Play();
        // Scenario 1 starts not yet continued, with 199 wood, one below the 200 with which the
        // next test wins at once. The three checkboxes are its objectives.
        play.LoadMatch(Farmlands, "199/500/50", Keep, scenario: 1, continued: 0);
        Assert.False(Arc.GameCommand.Paused);
        Assert.Equal(3, play.Count("Checkbox"));
        // Opening menus and picking and then dropping a blueprint must not pause the match.
        play.Run("at 128 128", "over Labour Build Sprite", "down 0", "up 0", "over House Build Sprite", "down 0", "up 0", "down 1", "up 1", "over Labour Build Sprite", "down 0", "up 0");
        Assert.False(Arc.GameCommand.Paused);
        // One more wood meets the last objective. The win shows on the next frame, pauses the
        // match and plays the victory sound once.
        Arc.DataCommand.AddResource(0, 1);
        string screen = play.Run("wait 0.1", "show");
        Assert.True(Arc.GameCommand.Paused);
        Assert.Contains("menu mUGUIWonMenu", screen);
        Assert.Single(screen.Split('\n'), l => l.Contains("Other/Victory"));
        // Resume marks the scenario as continued, so neither the won menu nor its sound comes
        // back.
        play.Run("click Resume", "wait 1");
        screen = play.Show();
        Assert.False(Arc.GameCommand.Paused);
        Assert.True(Arc.ScenarioStructure.ScenarioContinued);
        Assert.DoesNotContain("mUGUIWonMenu", screen);
        Assert.DoesNotContain("Victory", screen);
    }

    [Fact]
    public void WinMenuLeadsToTheNextMissionOrTheMainMenu()
    {
        var play = new Play();
        play.LoadMatch(Farmlands, "200/500/50", Keep, scenario: 1, continued: 0);
        // Next goes back to the main menu state with the scenario list open.
        play.Run("click Next");
        Assert.Equal(GameState.MainMenu, Arc.GameCommand.CurrentState);
        Assert.StartsWith("menu mUGUIScenariosMenu", play.Menus());
        play.Run("click Back", "click Back");
        play.LoadMatch(Farmlands, "200/500/50", Keep, scenario: 1, continued: 0);
        play.Run("click Main Menu");
        Assert.StartsWith("menu mUGUIMainMenu", play.Menus());
        Assert.DoesNotContain("mUGUIArrowMenu", play.Menus());
    }

    [Theory]
    [InlineData("Restart", "menu mUGUIArrowMenu")]
    [InlineData("Next", "menu mUGUIScenariosMenu")]
    [InlineData("Main Menu", "menu mUGUIMainMenu")]
    public void LosingTheKeepShowsTheLossMenu(string button, string then)
    {
        var play = new Play();
        // An enemy at (128, 127), beside the keep, destroys it within 12 seconds.
        play.LoadMatch(Hunt, "50/50/10", Keep, enemies: "128/127/");
        string screen = play.Run("wait 12", "show");
        Assert.True(Arc.GameCommand.Paused);
        Assert.Contains("menu mUGUILossMenu", screen);
        Assert.Contains("Other/Defeat", screen);
        play.Run("click " + button);
        Assert.StartsWith(then, play.Menus());
        Assert.Equal(button == "Restart" ? GameState.Skirmish : GameState.MainMenu, Arc.GameCommand.CurrentState);
        // Restart stays in a skirmish on the same Hunt seed, and the other buttons return to the
        // main menu.
        if (button == "Restart") Assert.Equal(Hunt, Arc.MapGen.mapSeed);
    }
}
