/*
 * Checks the menu flow by clicking through it with Play.Run and reading play.Menus, a text listing
 * of the open menus with their buttons, rows and texts, together with the shared Arc state. The
 * tests cover the main menu buttons, the scenario list, locked modes, the difficulty buttons and
 * options that must survive a new Game.
 */
using System.Linq;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuButtonsOpenTheirMenus()
    {
        var play = new Play();
        play.Run("click New Game");
        Assert.StartsWith("menu mUGUIModeMenu", play.Menus());
        // Opening the mode menu leaves no scenario selected, which reads as 0.
        Assert.Equal(0, Arc.ScenarioStructure.ScenarioSelected);
        play.Run("click Back", "click Load Game");
        string load = play.Menus();
        Assert.Contains("menu mUGUISaveGameMenu", load);
        Assert.Contains("button mLoadBtn: Load", load);
        Assert.DoesNotContain("input mInputField", load);
        // With no save chosen, mLoadBtn loads nothing and the save menu stays open.
        play.Run("click mLoadBtn");
        Assert.Equal(GameState.MainMenu, Arc.GameCommand.CurrentState);
        Assert.Contains("menu mUGUISaveGameMenu", play.Menus());
        play.Run("click Back", "click Options");
        Assert.StartsWith("menu mUGUIOptionsMenu", play.Menus());
        play.Run("click Back");
        Assert.StartsWith("menu mUGUIMainMenu", play.Menus());
        play.Run("click Exit");
        Assert.True(play.Game.Ended);
    }

    [Fact]
    public void ScenarioListSelectsARowAndShowsItsDescription()
    {
        var play = new Play();
        play.Run("click New Game", "click Scenarios");
        string list = play.Menus();
        // Rows are listed in order, indented by two spaces, and Farmlands is selected when the
        // list opens.
        Assert.Contains("row Farmlands (selected)\n  row Prepare for the hunt\n  row Enemy Camps", list);
        Assert.Contains("text mText: In the safety of the Southern plains", list);
        play.Run("click Prepare for the hunt");
        list = play.Menus();
        Assert.Contains("row Farmlands\n  row Prepare for the hunt (selected)", list);
        Assert.Contains("text mText: Scouts have been spotted", list);
        // The second row, Prepare for the hunt, is 2, so selection numbers start at 1 and 0 means
        // none. Back clears both the number and the name.
        Assert.Equal(2, Arc.ScenarioStructure.ScenarioSelected);
        play.Run("click Back");
        Assert.StartsWith("menu mUGUIModeMenu", play.Menus());
        Assert.Equal(0, Arc.ScenarioStructure.ScenarioSelected);
        Assert.Equal("", Arc.ScenarioStructure.ScenarioName);
    }

    [Fact]
    public void PlayStartsTheSelectedScenario()
    {
        var play = new Play();
        play.Run("click New Game", "click Scenarios", "click Prepare for the hunt", "click Play");
        Assert.Equal(GameState.Skirmish, Arc.GameCommand.CurrentState);
        // This scenario uses seed -78988 and begins with the keep blueprint ready to place.
        Assert.Equal(-78988, Arc.MapGen.mapSeed);
        Assert.Equal("Keep", Arc.BuildCommand.CurrentBlueprint.FKType);
        string screen = play.Show();
        Assert.StartsWith("menu mUGUIArrowMenu", screen);
        Assert.Contains("gui Wood Resource Text in Wood Resource Display: 50", screen);
        Assert.Contains(": 30 troops", screen);
        Assert.Equal(1, play.Count("Defense Build Sprite"));
        Assert.True(play.Count("Crypt") >= 4);
        // Eight seconds in, the ambient music has replaced the menu theme.
        play.Run("wait 8");
        Assert.Contains("music \"Audio/Music/FK Theme (Ambient)\"", play.Show());
    }

    [Fact]
    public void LockedModesOpenThePurchasePromptAndNeverTheDifficultyMenu()
    {
        var play = new Play();
        // Enemy Camps is locked, so Play opens the purchase prompt and the match does not start.
        play.Run("click New Game", "click Scenarios", "click Enemy Camps", "click Play");
        Assert.StartsWith("menu mUGUIBuyComfirmMenu", play.Menus());
        Assert.Equal(GameState.MainMenu, Arc.GameCommand.CurrentState);
        play.Run("click Cancel");
        Assert.StartsWith("menu mUGUIScenariosMenu", play.Menus());
        play.Run("click Back", "click Skirmish");
        Assert.StartsWith("menu mUGUIBuyComfirmMenu", play.Menus());
        // Goto opens an https address and returns to the mode menu, not to the difficulty menu.
        play.Run("click Goto");
        string screen = play.Show();
        Assert.StartsWith("menu mUGUIModeMenu", screen);
        Assert.Matches("open address \"https://[^\"]+\"", screen);
        Assert.DoesNotContain("mUGUILevelMenu", screen);
        Assert.Equal(GameState.MainMenu, Arc.GameCommand.CurrentState);
    }

    [Theory]
    [InlineData("Peaceful", 0)]
    [InlineData("Hard", 3)]
    public void DifficultyButtonsStartASkirmish(string button, int difficulty)
    {
        var play = new Play();
        // Calls ShowLevelMenu directly, because the Skirmish button leads to the purchase prompt.
        Arc.UGUIMain.ShowLevelMenu(true);
        play.Run("click " + button);
        Assert.Equal(GameState.Skirmish, Arc.GameCommand.CurrentState);
        Assert.Equal(difficulty, Arc.GameCommand.Difficulty);
        string screen = play.Show();
        Assert.Contains("menu mUGUIArrowMenu", screen);
        Assert.DoesNotContain("mUGUILevelMenu", screen);
        if (difficulty == 0)
        {
            Assert.Equal(0, play.Count("Crypt"));
            Assert.DoesNotContain("Destroy Enemy", screen);
        }
        else
        {
            // Each difficulty step adds at least two crypts, so Hard (3) has at least 6. Peaceful
            // has none and no Destroy Enemy objective.
            Assert.True(play.Count("Crypt") >= 2 * difficulty);
            Assert.Contains(": Destroy Enemy", screen);
        }
    }

    [Fact]
    public void DifficultyBackResetsTheScenario()
    {
        var play = new Play();
        play.Run("click New Game");
        Arc.UGUIMain.ShowLevelMenu(true);
        play.Run("click Back");
        Assert.StartsWith("menu mUGUIModeMenu", play.Menus());
        // Back from the difficulty menu turns SpawnEnemy off.
        Assert.False(Arc.ScenarioStructure.SpawnEnemy);
    }

    [Fact]
    public void OptionsStepWithinTheirRangeAndAreKeptAfterARestart()
    {
        var play = new Play();
        play.Run("click Options", "click Sound Up", "click Sound Up", "click Sound Up", "click Music Down");
        string menu = play.Menus();
        // Three Sound Up clicks give 10, and one Music Down gives 6.
        Assert.Contains("text mSoundText: 10", menu);
        Assert.Contains("text mMusicText: 6", menu);
        // Seven more Music Down clicks would take 6 to -1, but the setting stops at 0.
        play.Run(Enumerable.Repeat("click Music Down", 7).ToArray());
        Assert.Contains("text mMusicText: 0", play.Menus());
        play.Run("click Feedback");
        // Feedback opens an empty address.
        Assert.Contains("open address \"\"", play.Show());
        play.Run("click Back");
        Assert.StartsWith("menu mUGUIMainMenu", play.Menus());

        // Starting a new Game keeps both settings.
        play.Game = new Game();
        Assert.Equal(10, Arc.DataCommand.UserSound);
        Assert.Equal(0, Arc.DataCommand.UserMusic);
    }
}
