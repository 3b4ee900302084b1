/*
 * Checks troop, enemy, fog and minimap behaviour by loading a small match with LoadMatch and then
 * driving it with Play.Run scripts. The match strings are slash-separated fields: resources in
 * wood/food/stone order, troops as type, x and y, enemies as x and y, and enemy buildings as x, y
 * and type. Run commands move the cursor to a map tile ("at"), press and release mouse buttons or
 * keys ("down", "up") and advance time in seconds ("wait"). After each step the tests read the
 * shared Arc state, such as TroopCommand, EnemyCommand and FogMap, and every test starts from a
 * new Play.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SaveSetup;

public class ArmyTests
{
    /// <summary>Seen this pass (3) or seen and drawn (1); 2 and 0 are fog.</summary>
    static bool Seen(int x, int y) { return Arc.FogMap.Visibility[x, y] % 2 == 1; }

    /// <summary>
    /// Only the first CurrentArmy entries of Troops are live troops, and they keep the order of the
    /// troops string, so index 0 is the first troop listed.
    /// </summary>
    static FKTroop[] Troops() { return Arc.TroopCommand.Troops.Take(Arc.TroopCommand.CurrentArmy).ToArray(); }

    [Fact]
    public void ADragSelectsTroopsAndARightClickSendsThem()
    {
        var play = new Play();
        play.LoadMatch(Hunt, "50/50/10", Keep, troops: "Troop/130/130/Troop/131/130/Archer/140/140/");
        // The drag box from (129, 129) to (132, 131) holds the troops at (130, 130) and (131, 130)
        // but not the archer at (140, 140), which gives true, true, false.
        play.Run("at 129 129", "down 0", "at 132 131", "wait 0.1", "up 0");
        Assert.Equal(new[] { true, true, false }, Troops().Select(t => t.Selected));
        // Holding LeftShift adds the clicked archer to the selection instead of replacing it. The
        // half-second waits keep clicks apart, because the quick second click below shows that a
        // double click selects every troop.
        play.Run("wait 0.5", "at 140 140", "down LeftShift", "down 0", "wait 0.1", "up 0", "up LeftShift");
        Assert.All(Troops(), t => Assert.True(t.Selected));
        play.Run("wait 0.5", "at 140 140", "down 0", "wait 0.1", "up 0");
        Assert.Equal(new[] { false, false, true }, Troops().Select(t => t.Selected));
        play.Run("down 0", "up 0");
        Assert.All(Troops(), t => Assert.True(t.Selected));

        // A right click at (120, 120) orders only the two selected troops. After 6 seconds each is
        // within 2 tiles of that point but on a different tile, and the unselected archer has not
        // moved.
        play.Run("wait 0.5", "at 129 129", "down 0", "at 132 131", "wait 0.1", "up 0", "at 120 120", "down 1", "up 1", "wait 6");
        FKTroop[] troops = Troops();
        Assert.NotEqual(troops[0].Pos, troops[1].Pos);
        Assert.All(troops.Take(2), t => Assert.True(Vector2.Distance(t.Pos, new Vector2(120, 120)) < 2));
        Assert.Equal(new Vector2(140, 140), troops[2].Pos);
    }

    [Fact]
    public void IdleTroopsFightTheNearestEnemy()
    {
        var play = new Play();
        // The enemy starts 15 tiles east of the troops. The loop waits at most 30 seconds and
        // stops as soon as the enemy army is empty.
        play.LoadMatch(Hunt, "50/50/10", Keep, troops: "Troop/150/150/Troop/150/152/", enemies: "165/150/");
        FKTroop troop = Troops()[0];
        for (int i = 0; i < 30 && Arc.EnemyCommand.CurrentArmy > 0; i++) play.Run("wait 1");
        Assert.Equal(0, Arc.EnemyCommand.CurrentArmy);
        Assert.True(Field<int>(troop, "Health") < 100);
        Assert.Equal(0, play.Count("Enemy"));
    }

    [Fact]
    public void ArchersShootArrowsThatDealFifteen()
    {
        var play = new Play();
        // The archer stands 25 tiles from the enemy. An arrow is in flight within 0.6 seconds, and
        // two seconds later the enemy's health is 85, one 15-point hit below 100, while the archer
        // has not left its tile.
        play.LoadMatch(Hunt, "50/50/10", Keep, troops: "Archer/150/150/", enemies: "175/150/");
        FKEnemy enemy = Arc.EnemyCommand.Enemies[0];
        play.Run("wait 0.6");
        Assert.Equal(1, play.Count("Arrow(Clone)"));
        play.Run("wait 2");
        Assert.Equal(85, Field<int>(enemy, "Health"));
        Assert.Equal(new Vector2(150, 150), Troops()[0].Pos);
    }

    [Fact]
    public void TroopsWithNoEnemyNearGoForEnemyBuildings()
    {
        var play = new Play();
        // No enemy units are given, only a crypt 15 tiles east, so the idle troop has to walk to
        // the building to damage it.
        play.LoadMatch(Hunt, "50/50/10", Keep, troops: "Troop/150/150/", enemyBuildings: "165/150/Crypt/");
        FKEnemyBuild crypt = Arc.EnemyBuildCommand.Buildings[0];
        play.Run("wait 5");
        Assert.True(Field<int>(crypt, "Health") < 100);
    }

    [Fact]
    public void CryptsStandOnHighGroundAndPlaceTheirGravesOnce()
    {
        var play = new Play();
        // Goes through the menus instead of LoadMatch, so the crypts and graves come from the
        // scenario's own map generation.
        play.Run("click New Game", "click Scenarios", "click Prepare for the hunt", "click Play");
        FKEnemyBuild[] crypts = Arc.EnemyBuildCommand.Buildings.Take(Arc.EnemyBuildCommand.BuildCount).Where(b => b.FKType == "Crypt").ToArray();
        Assert.True(crypts.Length >= 4);
        // Every crypt stands on a tile whose height is 4.
        Assert.All(crypts, c => Assert.Equal(4, Arc.MapGen.Heights[(int)c.Pos.x, (int)c.Pos.y]));
        // Graves are counted after loading and again after ten seconds, and equal counts mean that
        // none are added later.
        int graves = play.Count("Grave");
        Assert.True(graves > 0);
        play.Run("wait 10");
        Assert.Equal(graves, play.Count("Grave"));
    }

    [Fact]
    public void GravesSpawnEnemiesSoonerAtAHigherDifficulty()
    {
        var play = new Play();
        // At difficulty 3 the loop waits in 2-second steps, at most 80 seconds, until the grave's
        // first enemy appears. That enemy must stand within 3 tiles of the grave, and WorkPer must
        // then read between 45 and 50.
        play.LoadMatch(Hunt, "50/50/10", Keep, enemyBuildings: "60/60/Grave/", difficulty: 3);
        FKEnemyBuild grave = Arc.EnemyBuildCommand.Buildings[0];
        for (int i = 0; i < 40 && Arc.EnemyCommand.CurrentArmy == 0; i++) play.Run("wait 2");
        Assert.Equal(1, Arc.EnemyCommand.CurrentArmy);
        Assert.InRange(grave.WorkPer, 45, 50);
        Assert.True(Vector2.Distance(Arc.EnemyCommand.Enemies[0].Pos, grave.Pos) < 3);
    }

    [Fact]
    public void EnemiesGoForTroopsThenCitizensThenBuildings()
    {
        var play = new Play();
        // Keep entries come first, so the House at (150, 150) is Buildings[1]. The troop at (175,
        // 175) and the enemy at (165, 165) start sqrt(200), about 14.1, apart, which is the bound
        // the second check uses after one second.
        play.LoadMatch(Hunt, "50/50/10", Keep + "150/150/House/Labour/20/30/0/0/", citizens: "160/160/150/150/-1/-1/",
            troops: "Troop/175/175/", enemies: "165/165/");
        FKEnemy enemy = Arc.EnemyCommand.Enemies[0];
        play.Run("wait 0.3");
        Assert.True(Vector2.Distance(enemy.Dest, new Vector2(175, 175)) < 2);
        play.Run("wait 1");
        Assert.True(Vector2.Distance(Arc.TroopCommand.Troops[0].MovePos, enemy.MovePos) < Vector2.Distance(new Vector2(175, 175), new Vector2(165, 165)));

        play = new Play();
        // The same town without troops: the loop stops after 20 seconds or at the citizen's first
        // damage.
        play.LoadMatch(Hunt, "50/50/10", Keep + "150/150/House/Labour/20/30/0/0/", citizens: "160/160/150/150/-1/-1/", enemies: "168/160/");
        FKCitizen citizen = Arc.CitizenCommand.Citizens[0];
        for (int i = 0; i < 20 && Field<int>(citizen, "Health") == 100; i++) play.Run("wait 1");
        Assert.True(Field<int>(citizen, "Health") < 100);

        play = new Play();
        // With no troops or citizens the enemy attacks the House, Buildings[1].
        play.LoadMatch(Hunt, "50/50/10", Keep + "150/150/House/Labour/20/30/0/0/", enemies: "160/150/");
        play.Run("wait 4");
        Assert.True(Field<int>(Arc.BuildCommand.Buildings[1], "Health") < 100);
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(0, false)]
    public void RaidsMarchOnTheKeepExceptInPeace(int difficulty, bool marches)
    {
        var play = new Play();
        // The enemy starts at (200, 200). Marching means that its Dest is set, which the test
        // checks as not being -Vector2.one, and that Dest lies within 3 tiles of (128, 128).
        play.LoadMatch(Hunt, "50/50/10", Keep, enemies: "200/200/", difficulty: difficulty, times: "199$200");
        FKEnemy enemy = Arc.EnemyCommand.Enemies[0];
        play.Run("wait 2");
        Assert.Equal(marches, enemy.Dest != -Vector2.one && Vector2.Distance(enemy.Dest, new Vector2(128, 128)) < 3);
        // After marching, AttackTimePeriod lies between 320 and 379; at difficulty 0 it stays at
        // 200.
        if (marches) Assert.InRange(Arc.EnemyCommand.AttackTimePeriod, 320, 379);
        else Assert.Equal(200, Arc.EnemyCommand.AttackTimePeriod);
    }

    [Fact]
    public void FogHidesWhatNothingSees()
    {
        var play = new Play();
        // These checks read out the sight ranges. Vision reaches row 146 but not row 149 above the
        // centre. The troop at (180, 128) sees 9 tiles east but not 11, and the archer at (128,
        // 200) sees 28 rows south but not 31. The enemy at (128, 150) is therefore unseen and
        // hidden, and the one at (128, 175) is seen and drawn.
        play.LoadMatch(Hunt, "50/50/10", Keep, troops: "Troop/180/128/Archer/128/200/", enemies: "128/150/128/175/");
        play.Run("wait 0.5");
        Assert.True(Seen(127, 146));
        Assert.False(Seen(127, 149));
        Assert.True(Seen(189, 128));
        Assert.False(Seen(191, 128));
        Assert.True(Seen(128, 172));
        Assert.False(Seen(128, 169));
        Assert.False(Arc.EnemyCommand.Enemies[0].FKRenderer.enabled);
        Assert.True(Arc.EnemyCommand.Enemies[1].FKRenderer.enabled);
        Mesh chunk = Engine.Objects.First(o => o.name == "FogChunk10").GetComponent<MeshFilter>().mesh;
        // FogChunk10 covers tiles from x 64 and y 128, with 64 tiles to a row and 4 UVs per tile,
        // so tile (127, 146) is UV index ((146 - 128) * 64 + 63) * 4 = 4860. A u above 0.5 marks a
        // seen tile and one below 0.5 a fogged tile.
        Assert.True(chunk.uv[((146 - 128) * 64 + 127 - 64) * 4].x > 0.5f);
        Assert.True(chunk.uv[((150 - 128) * 64 + 127 - 64) * 4].x < 0.5f);

        // Sends the troop from (180, 128) to (200, 100). Once it has left, tile (189, 128) drops
        // to 0, while the troop's new tile is seen.
        play.Run("at 180 128", "down 0", "wait 0.1", "up 0", "at 200 100", "down 1", "up 1", "wait 12");
        Assert.Equal(0, Arc.FogMap.Visibility[189, 128]);
        Assert.True(Seen((int)Troops()[0].Pos.x, (int)Troops()[0].Pos.y));
    }

    [Fact]
    public void MinimapDrawsTheMapAndMovesTheCamera()
    {
        var play = new Play();
        play.LoadMatch(Hunt, "50/50/10", Keep, troops: "Troop/180/128/", enemyBuildings: "60/60/Crypt/");
        play.Run("wait 0.6");
        GameObject map = Engine.Objects.First(o => o.name == "MiniMap");
        Color[] pixels = ((Texture2D)map.GetComponent<MeshRenderer>().material.mainTexture).pixels;
        Color[] colours = Field<Color[]>(Arc.MiniMap, "MapColors");
        // The minimap is 128 pixels wide for 256 tiles, so pixel (x, y) shows tile (2x, 2y). Pixel
        // (90, 64) is the troop's tile (180, 128), and pixel (64, 64) is tile (128, 128).
        Assert.Equal(colours[7], pixels[64 * 128 + 90]);
        Assert.Equal(colours[8], pixels[64 * 128 + 64]);
        // Pixel (30, 30) is the crypt's tile (60, 60), which lies under fog and is drawn at half
        // its colour; pixel (5, 5) shows the height colour of tile (10, 10), also halved.
        Assert.Equal(colours[6] * 0.5f, pixels[30 * 128 + 30]);
        int x = 5, y = 5, height = Arc.MapGen.Heights[10, 10];
        Assert.Equal(colours[height] * 0.5f, pixels[y * 128 + x]);

        Bounds drawn = map.GetComponent<MeshRenderer>().bounds;
        Vector3 corner = drawn.center - drawn.extents;
        float top = Engine.Objects.First(o => o.name == "TBox").transform.position.y;
        // The top of the view box is the camera's y plus 40, scaled from 256 tiles to the
        // minimap's width. size.x also scales y, so the minimap is treated as square.
        Assert.Equal(corner.y + (Arc.CameraControl.transform.position.y + 40) / 256 * drawn.size.x, top, 3);

        Camera ui = Arc.UICommand.UICam;
        // Clicking halfway across and a quarter of the way up the minimap sets the camera target
        // to tile (128, 64).
        Vector3 quarter = ui.WorldToScreenPoint(corner + new Vector3(0.5f * drawn.size.x, 0.25f * drawn.size.y, 0));
        play.Run("mouse " + quarter.x + " " + quarter.y, "down 0", "wait 0.1", "up 0");
        Assert.True(Vector2.Distance(new Vector2(128, 64), Arc.CameraControl.newPos) < 0.01f);
    }

    [Fact]
    public void AnAttackRaisesOneWarningAtItsPointOnTheMinimap()
    {
        var play = new Play();
        // Two enemies fight three troops near tile (192, 64), which is 0.75 and 0.25 of the
        // 256-tile map.
        play.LoadMatch(Hunt, "50/50/10", Keep, troops: "Troop/192/64/Troop/192/66/Troop/192/62/", enemies: "194/64/194/66/");
        play.Run("wait 1");
        Assert.Equal(1, play.Count("MapWarning"));
        GameObject alert = GameObject.FindWithTag("Warning");
        GameObject map = Engine.Objects.First(o => o.name == "MiniMap");
        Bounds drawn = map.GetComponent<MeshRenderer>().bounds;
        Assert.Equal(drawn.center.x - drawn.extents.x + 0.75f * drawn.size.x, alert.transform.position.x, 2);
        // The warning sits at the matching point of the minimap, with both offsets scaled by
        // size.x, and the warning sound plays only once.
        Assert.Equal(drawn.center.y - drawn.extents.y + 0.25f * drawn.size.x, alert.transform.position.y, 1);
        Assert.Single(play.Show().Split('\n'), l => l.Contains("Other/Warning"));
        play.Run("wait 4.5");
        // A destroyed GameObject converts to false, so this checks that the warning is gone within
        // 4.5 seconds.
        Assert.False(alert);
    }
}
