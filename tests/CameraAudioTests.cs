/*
 * Checks camera control and audio by starting a match, driving it with Play.Run, and then reading
 * the camera's transform and the CameraControl targets newPos and newSize. The audio checks parse
 * the text of play.Show, in which each playing clip appears with its volume. Positions are tiles
 * of a 256-tile map, and the scroll checks show that zoom sizes run from 20 to 72.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static SaveSetup;

public class CameraAudioTests
{
    static Vector3 Camera() { return Arc.CameraControl.transform.position; }

    /// <summary>
    /// Reads the number after a sound's name in the Show text, so `FK Theme (Menu)" volume 0.65`
    /// gives 0.65. Regex.Escape keeps the parentheses literal. Without a match the group is empty,
    /// float.Parse throws and the test fails.
    /// </summary>
    static float Volume(string screen, string sound)
    {
        return float.Parse(Regex.Match(screen, Regex.Escape(sound) + "\" volume (-?[0-9.]+)").Groups[1].Value);
    }

    [Fact]
    public void ArrowButtonsPanAndZoomWhileHeld()
    {
        var play = new Play();
        play.StartFarmlands();
        Vector3 start = Camera();
        // Holding the up button for a second moves the camera more than 30 tiles, and the camera
        // stops once the button is released.
        play.Run("hold mUPBtn 1");
        Assert.True(Camera().y > start.y + 30);
        Vector3 held = Camera();
        play.Run("wait 1");
        Assert.True(Vector3.Distance(held, Camera()) < 1);
        play.Run("hold mRIGHTBtn 0.5");
        Assert.True(Camera().x > held.x + 10);
        play.Run("hold mLEFTBtn 1", "hold mDOWNBtn 0.5");
        Assert.True(Camera().x < held.x - 10);
        Assert.True(Camera().y < held.y - 10);
        // Zooming in stops at size 20, and the small button then zooms out past 40 and stops on
        // release.
        play.Run("hold mBIGBtn 1");
        Assert.Equal(20, Arc.CameraControl.newSize);
        play.Run("hold mSMALLBtn 0.5");
        Assert.True(Arc.CameraControl.newSize > 40);
        float size = Arc.CameraControl.newSize;
        play.Run("wait 0.5");
        Assert.Equal(size, Arc.CameraControl.newSize);
    }

    [Fact]
    public void WheelZoomsAndMiddleDragPansInsideTheMap()
    {
        var play = new Play();
        play.StartFarmlands();
        play.Run("scroll 0.4", "wait 0.1");
        Assert.Equal(30, Arc.CameraControl.newSize);
        // A middle-button drag of 100 pixels to the left moves the target 3 to 25 tiles right and
        // leaves y unchanged.
        play.Run("mouse 640 360", "down 2", "mouse 540 360", "wait 1", "up 2");
        Assert.InRange(Arc.CameraControl.newPos.x, 128 + 3, 128 + 25);
        Assert.Equal(128, Arc.CameraControl.newPos.y, 1);
        // Dragging far toward a corner keeps panning, but the right and top edges of the view, the
        // centre plus orthographicSize (times aspect for x), stay inside 256.
        play.Run("down 2", "mouse 0 0", "wait 1", "mouse 0 0", "wait 2", "up 2");
        Camera main = Arc.CameraControl.MainCam;
        Assert.True(Camera().x > 140);
        Assert.InRange(Camera().x + main.orthographicSize * main.aspect, 0, 256.01f);
        Assert.InRange(Camera().y + main.orthographicSize, 0, 256.01f);
        // Zooming fully out gives size 72, centres x on 128 and keeps y between 72 and 184, so the
        // view stays on the map.
        play.Run("scroll -5", "wait 3");
        Assert.Equal(72, Arc.CameraControl.newSize);
        Assert.Equal(128, Camera().x, 0);
        Assert.InRange(Camera().y, 72, 256 - 72);
        play.Run("scroll 5", "wait 0.1");
        Assert.Equal(20, Arc.CameraControl.newSize);
    }

    [Fact]
    public void LosingTheFocusPausesTheMatch()
    {
        var play = new Play();
        // Losing focus in the main menu does not pause anything; in a match it pauses and opens
        // the resume menu.
        play.Run("focus 0", "focus 1");
        Assert.False(Arc.GameCommand.Paused);
        play.StartFarmlands();
        play.Run("focus 0");
        Assert.True(Arc.GameCommand.Paused);
        Assert.Contains("menu mUGUIResumeMenu", play.Menus());
    }

    [Fact]
    public void MusicFollowsTheMatchAndTheMusicSetting()
    {
        var play = new Play();
        Assert.Contains("music \"Audio/Music/FK Theme (Menu)\"", play.Show());
        play.Run("wait 7");
        float menu = Volume(play.Show(), "FK Theme (Menu)");
        Assert.InRange(menu, 0.6f, 0.7f);
        // Music starts at setting 7, since one Music Down gives 6 in the options test, so two
        // steps leave 5 and the volume scales by 5/7.
        play.Run("click Options", "click Music Down", "click Music Down", "wait 0.1");
        Assert.Equal(menu * 5 / 7, Volume(play.Show(), "FK Theme (Menu)"), 1);
        play.Run("click Back");

        play.LoadMatch(Hunt, "50/50/10", Keep, troops: "Troop/150/150/Troop/150/151/", enemies: "151/150/");
        string screen = play.Run("wait 7", "show");
        Assert.Contains("FK Theme (Battle)", screen);
        Assert.DoesNotContain("FK Theme (Menu)", screen);
        for (int i = 0; i < 30 && Arc.EnemyCommand.CurrentArmy > 0; i++) play.Run("wait 1");
        Assert.Equal(0, Arc.EnemyCommand.CurrentArmy);
        int seconds = 0;
        // Counts how long the battle music keeps playing after the last enemy dies. It must end
        // within 5 to 25 seconds, and the ambient music then plays at 0.4 to 0.5 and fades below
        // 0.05 after 30 more seconds.
        for (; seconds < 30 && (screen = play.Show()).Contains("FK Theme (Battle)"); seconds++) play.Run("wait 1");
        Assert.InRange(seconds, 5, 25);
        Assert.InRange(Volume(screen, "FK Theme (Ambient)"), 0.4f, 0.5f);
        play.Run("wait 30");
        Assert.True(Volume(play.Show(), "FK Theme (Ambient)") < 0.05f);
        // Saving under the name calm and loading it back starts the ambient music again at its
        // normal volume.
        play.Run("key Escape", "click Save Game", "type mInputField calm", "click Save", "click Back", "click Load Game", "click calm", "click mLoadBtn", "wait 7");
        Assert.InRange(Volume(play.Show(), "FK Theme (Ambient)"), 0.4f, 0.5f);
    }

    [Fact]
    public void SoundsFollowTheSoundSettingAndWorldSoundsTheZoom()
    {
        var play = new Play();
        play.Run("click Options", "click Sound Down", "click Sound Down", "click Sound Down", "click Back");
        play.Run("click New Game", "click Scenarios", "click Play", "scroll 1", "wait 3", "at 128 128", "down 0", "up 0");
        float near = Volume(play.Show(), "Buildings/Thud");
        // The thud volume is 0.5 plus or minus 0.15, scaled by the sound setting of 5 out of 10
        // that the click check below implies.
        Assert.InRange(near, (0.5f - 0.15f) * 0.5f, (0.5f + 0.15f) * 0.5f);
        play.Run("scroll -2", "wait 3", "over Labour Build Sprite", "down 0", "up 0");
        Assert.Equal(0.5f * 5 / 10, Volume(play.Show(), "UI/ClickDown"), 2);
        play.Run("over House Build Sprite", "down 0", "up 0", "at 128 140", "down 0", "up 0");
        float far = Volume(play.Show(), "Buildings/Thud");
        // World sounds scale by 1 - (size - 20) / 100, which gives 0.48 at size 72. The UI click
        // above does not scale with zoom.
        float zoom = 1 - (Arc.CameraControl.MainCam.orthographicSize - 20) / 100;
        Assert.InRange(far, (0.5f - 0.15f) * 0.5f * zoom, (0.5f + 0.15f) * 0.5f * zoom);
        Assert.True(zoom < 0.6f);
    }
}
