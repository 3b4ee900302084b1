/*
 * A fresh game with an empty home shows the main menu, its New Game button and its music, with the
 * loading menu hidden, and places trees and rocks.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheMainMenuWithTheLoadingMenuHidden()
    {
        var play = new Play();
        string screen = play.Show();
        Assert.Contains("menu mUGUIMainMenu", screen);
        Assert.Contains("button mNewGameBtn: New Game", screen);
        Assert.DoesNotContain("mUGUILoadingMenu", screen);
        Assert.Contains("music \"Audio/Music/FK Theme (Menu)\"", screen);
        Assert.True(play.Count("Tree") > 0);
        Assert.True(play.Count("Rock") > 0);
    }
}
