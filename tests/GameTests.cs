using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The game's start, aim and shot, matches and falls, small effects.</summary>
public class GameTests
{
    const string Stomped = "send Menu EnableMode ModePopup\nsend Menu EnableLevelstomped LevelPopup\nsend {0} OnClick\nwait 1\n";

    static string[] Shows(string run)
    {
        return run.Split("> show\n").Skip(1).Select(s => s.IndexOf("\n> ") < 0 ? s : s.Substring(0, s.IndexOf("\n> "))).ToArray();
    }

    static string Shooter(string shown) { return Regex.Match(shown, "shooter: (\\S)").Groups[1].Value; }

    /// <summary>Lines 0 to 9 of level NUMBER in a level file, as the board rows they fill.</summary>
    static string[] Level(string file, int number)
    {
        return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", file)).Skip(number * 11).Take(10).ToArray();
    }

    static string Row(int row, string cells) { return string.Format("{0,4} {1}{2}", row, row % 2 == 1 ? " " : "", cells); }

    [Fact]
    public void J9_EachModeStartsWithItsBoardTitleRoundHintMusicAndSavedVolumes()
    {
        string[] shows = Shows(Play.Run("send Menu EnableOptions OptionsPopup", "send MusicSlider value 0.3", "send SoundSlider value 0.6",
            "send Menu DisableOptions OptionsPopup", string.Format(Stomped, "normal") + "show"));
        string[] level = Level("leveldata.txt", 9);
        for (int row = 0; row < 5; row++) Assert.Contains(Row(row, string.Join(" ", level[row].ToCharArray())) + "\n", shows[0]);
        Assert.DoesNotContain("\n   5 ", shows[0]);
        Assert.Contains("text ModeTitle: NORMAL STOMPED\ntext Score: 0\ntext RoundTitle: Round 1 / Pretty easy!\ntext StartHint: FIRE  YOUR  FIRST / EGG  TO  BEGIN!\n", shows[0]);
        Assert.Contains("music: Omniphilia (volume 0.30)\nsound: Lauch (volume 0.60)", shows[0]);

        // Fossil: two random rows, then the file's cells from row 2 on, the fossil hidden under h.
        string fossil = Shows(Play.Run("send Menu EnableMode ModePopup", "send Menu EnableLevelfossil LevelFossilPopup", "send strategic OnClick", "wait 1", "show"))[0];
        level = Level("levelfossil.txt", 0);
        for (int row = 0; row < 10 && level[row].Any(c => c != '-'); row++)
            Assert.Matches("\n" + Row(row, string.Join(" ", level[row].Select(c => row < 2 || c != '-' && c != '0' ? "[1-4]" : c == '-' ? "\\." : "h"))) + "\n", fossil);
        int at = Enumerable.Range(2, 8).First(row => level[row].Contains('0'));
        Assert.Contains("row " + at + " col " + level[at].IndexOf('0') + " carries Fragment(Clone)", fossil);
        Assert.Contains("text ModeTitle: STRATEGIC FOSSIL\ntext Score: 0\ntext RoundTitle: First Cambrian Fossil / Fragment #1\n", fossil);
    }

    [Fact]
    public void J10_AimLineFollowsTheFingerAndTheShotBouncesIntoTheNearestFreeCell()
    {
        string[] shows = Shows(Play.Run(string.Format(Stomped, "easy") + "touch 480 300\nwait 0.1\nshow\ndrag 60 400\nwait 0.1\nshow\nrelease\nwait 1\nshow"));
        // The line turns about the shooter at screen (270, 60) toward the finger.
        Func<int, int, string> aim = (x, y) => "aim line: " + Math.Round(Math.Atan2(y - 60, x - 270) * 180 / Math.PI) + " degrees, first hit at ";
        Assert.Contains(aim(480, 300), shows[0]);
        Assert.Contains(aim(60, 400) + "(-243.0, ", shows[1]);
        // Aimed up and left at 120 degrees the shot meets the left wall, comes back and settles
        // under the first eggs of row 4 (all colour 1): colour 1 bursts the row, any other stays.
        string colour = Shooter(shows[1]);
        if (colour == "1")
        {
            Assert.DoesNotContain("\n   4 ", shows[2]);
            Assert.Contains("text Score: 50\n", shows[2]);
        }
        else Assert.Contains(Row(5, colour + " . . . . . . .") + "\n", shows[2]);
    }

    [Fact]
    public void J11_MatchBurstsScoresWithPopupShardsAndEffectsThatReturnToThePool()
    {
        string[] shows = Shows(Play.Run(string.Format(Stomped, "easy") + "show\nshoot 270 700\nshow\nwait 0.4\nshow\nwait 2\nshow"));
        // Straight up the shot settles under row 4, nine eggs of colour 1.
        if (Shooter(shows[0]) == "1")
        {
            // Ten of colour 1 burst: easy gives half of them times ten; each burst egg throws five
            // effects, and the popup turns from blue to yellow.
            Assert.DoesNotContain("\n   4 ", shows[1]);
            Assert.Contains("text Score: 50\n", shows[1]);
            Assert.Contains("popup +50: RGBA(0.580, 0.580, 0.988, 1.000)", shows[1]);
            Assert.Contains("shards: r1\n", shows[1]);
            Assert.Contains("falling: 10  effects: 51  pool: 18 waiting", shows[1]);
            Assert.Contains("popup +50: RGBA(1.000, 0.920, 0.016, 1.000)", shows[2]);
            Assert.Matches("falling: 0  effects: 0  pool: (\\d\\d) waiting", shows[3]);
            Assert.True(int.Parse(Regex.Match(shows[3], "pool: (\\d+)").Groups[1].Value) >= 18 + 60);
        }
        else
        {
            Assert.Contains(Row(5, ". . . " + Shooter(shows[0]) + " . . . .") + "\n", shows[1]);
            Assert.Contains("text Score: 0\n", shows[1]);
        }
    }

    [Fact]
    public void J20_TutorialClosesAndItsHandFollowsTheDrag()
    {
        string[] shows = Shows(Play.Run(string.Format(Stomped, "easy") + "touch 400 800\nsend TutorialHand OnDrag\nrelease\nshow\nsend TutorialPopup Stop\nshow"));
        Assert.Contains("TutorialHand: at (400.0, 800.0, 0.0)", shows[0]);
        Assert.Contains("popups: TutorialPopup\n", shows[0]);
        Assert.DoesNotContain("Tutorial", shows[1]);
    }

    // In-process: a board set up so that one shot decides.

    static BubbleManager Start(Action flags)
    {
        LevelController.easy = LevelController.normal = LevelController.hard = LevelController.strategic = LevelController.speed = false;
        ModeController.isStomped = true;
        ModeController.isFossil = ModeController.isEndless = ModeController.isTime = false;
        BubbleManager._first = BubbleManager.istouch = true;
        BubbleManager.paused = LoadGamePopup.load = false;
        flags();
        InGame.Load("mode_2");
        InGame.Frames(90);
        return UnityEngine.Object.FindObjectOfType<BubbleManager>();
    }

    /// <summary>A board of (row, col, colour) cells; returns the shooter, given COLOUR.</summary>
    static Bubble Board(BubbleManager game, int colour, params (int row, int col, int colour)[] cells)
    {
        MethodInfo one = typeof(BubbleManager).GetMethod("GetOneBubbleAtPosition", BindingFlags.Instance | BindingFlags.NonPublic);
        BubbleManager._grid.Reset();
        foreach (var c in cells)
            BubbleManager._grid.Set(c.row, c.col, (Bubble)one.Invoke(game, new object[] { Misc.IndexToPosition(BubbleManager._boundRect, new Index(c.row, c.col), -1), (Bubble.Type)c.colour }));
        Bubble shooter = InGame.Get<Bubble>(game, "_shooter");
        shooter.type = (Bubble.Type)colour;
        return shooter;
    }

    [Fact]
    public void BonusAimMarksTheCellBesideTheEggTheBounceMeetsAndTheLinesReleaseTheirOldMeshes()
    {
        BubbleManager game = Start(() => LevelController.easy = true);
        Func<string, Transform> plane = name => Engine.Objects.First(go => go.name == name).transform.GetChild(0);
        Transform mark = Engine.Objects.First(go => go.name == "AimMark").transform;
        // Off the right wall the bounce meets the egg at (0, 7) low on its left: the mark is half a
        // cell left of it and a row down; off the left wall, mirrored, at (0, 1).
        foreach (var (x, col, line, side) in new[] { (400, 7, "Line2", -1), (140, 1, "Line3", 1) })
        {
            Board(game, 3, (0, col - 1, 3), (0, col, 3), (0, col + 1, 3));
            BubbleManager._isBonus = true;
            Input.SetTouch(TouchPhase.Began, x, 300);
            InGame.Frames(3);
            Vector3 egg = Misc.IndexToPosition(BubbleManager._boundRect, new Index(0, col), 0);
            Assert.InRange(mark.position.x, egg.x + 25 * side - 1, egg.x + 25 * side + 1);
            Assert.InRange(mark.position.y, egg.y - 51, egg.y - 49);
            // Each frame's new mesh and texture replace the last ones, which are released.
            Mesh[] meshes = { plane("Line1").GetComponent<MeshFilter>().mesh, plane(line).GetComponent<MeshFilter>().mesh };
            Texture texture = plane("Line1").GetComponent<MeshRenderer>().material.mainTexture;
            InGame.Frames(1);
            Assert.All(meshes, m => Assert.True(m == null));
            Assert.True(texture == null && plane("Line1").GetComponent<MeshFilter>().mesh != null);
        }
        // Without the bonus the red line does the same.
        BubbleManager._isBonus = false;
        Mesh red = plane("Line1").GetComponent<MeshFilter>().mesh;
        Texture redTexture = plane("Line1").GetComponent<MeshRenderer>().material.mainTexture;
        InGame.Frames(1);
        Assert.True(red == null && redTexture == null);
        Input.SetTouch(TouchPhase.Ended, 140, 300);
        InGame.Frames(1);
    }

    static void Park(BubbleManager game, int row, int col)
    {
        typeof(BubbleManager).GetMethod("ParkBubble", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(game, new object[] { Misc.IndexToPosition(BubbleManager._boundRect, new Index(row, col), 0) });
    }

    // Row 1 holds two of colour 1 under row 0; two eggs hang below them. A colour 1 shot at (1, 2)
    // makes three, and the two below fall with them: five gone.
    static readonly (int, int, int)[] Hanging = { (0, 0, 2), (0, 1, 2), (0, 2, 3), (1, 0, 1), (1, 1, 1), (2, 1, 3), (3, 1, 2) };

    [Fact]
    public void ChainBurstsWhatHangsFreeFallsAndAllReturnToThePool()
    {
        BubbleManager game = Start(() => LevelController.easy = true);
        Bubble shot = Board(game, 1, Hanging);
        List<Bubble> gone = new[] { (1, 0), (1, 1), (2, 1), (3, 1) }.Select(c => BubbleManager._grid.Get(c.Item1, c.Item2)).Append(shot).ToList();
        Park(game, 1, 2);
        Assert.Equal(3, BubbleManager._grid.Count);
        Assert.All(gone, b => Assert.NotNull(b.GetComponent<FallEffect>()));
        Assert.Equal(new[] { true, true, false, false, true }, gone.Select(b => b.GetComponent<SpriteRenderer>().sprite == game.yolk0));
        Assert.Equal("r1", game.maincamera.GetComponent<ChangeTexture>().e1.mainTexture.name);
        InGame.Frames(150);
        Transform pool = game._objectPool.transform;
        Assert.All(gone, b => Assert.True(b.GetComponent<FallEffect>() == null && !b.gameObject.activeSelf && b.transform.parent == pool));
        Assert.DoesNotContain(Engine.Objects, go => go.activeInHierarchy && (go.GetComponent<ParticleSystem>() != null || go.GetComponent<FlashScore>() != null));
        // The popup taken back from the pool shows the new points.
        BubbleManager.isBonusMulti = true;
        Board(game, 1, Hanging);
        Park(game, 1, 2);
        Assert.Contains(Engine.Objects, go => go.activeInHierarchy && go.GetComponent<FlashScore>() != null && go.GetComponent<TextMesh>().text == "+20x2");
    }

    [Theory]
    [InlineData("easy", false, "+20", 20)]
    [InlineData("normal", false, "+50", 50)]
    [InlineData("hard", false, "+100", 100)]
    [InlineData("easy", true, "+20x2", 40)]
    public void FiveGoneScoreByDifficultyAndDoubleWithTheMultiplier(string level, bool multiplier, string popup, int points)
    {
        BubbleManager game = Start(() => typeof(LevelController).GetField(level).SetValue(null, true));
        BubbleManager.isBonusMulti = multiplier;
        Board(game, 1, Hanging);
        Park(game, 1, 2);
        Assert.Equal(points, BubbleManager.currentscore);
        Assert.Contains(Engine.Objects, go => go.activeInHierarchy && go.GetComponent<FlashScore>() != null && go.GetComponent<TextMesh>().text == popup);
    }

    [Fact]
    public void CombosCountShowTheBalloonAndTheNinthArmsABombThatClearsAroundIt()
    {
        BubbleManager game = Start(() => LevelController.easy = true);
        // No group of three breaks the combo.
        InGame.Set(game, "_countBomb", 5);
        Board(game, 1, (0, 0, 2));
        Park(game, 1, 0);
        Assert.Equal(0, InGame.Get<int>(game, "_countBomb"));
        Assert.Equal(2, BubbleManager._grid.Count);

        InGame.Set(game, "_countBomb", 2);
        Board(game, 1, Hanging);
        Park(game, 1, 2);
        Assert.True(game.ballon.activeSelf);
        Assert.Equal("x3", game.combo.GetComponent<UnityEngine.UI.Text>().text);
        InGame.Frames(125);
        Assert.False(game.ballon.activeSelf);

        // The ninth straight group counts as ten: the bomb sign flashes, then the shooter is a bomb.
        InGame.Set(game, "_countBomb", 8);
        Board(game, 1, Hanging);
        Park(game, 1, 2);
        Assert.Equal(10, InGame.Get<int>(game, "_countBomb"));
        Assert.True(game.bom.GetComponent<SpriteRenderer>().enabled);
        InGame.Frames(5 * 60 + 15);
        Assert.False(game.bom.GetComponent<SpriteRenderer>().enabled);
        Assert.Same(game.bomb, InGame.Get<Bubble>(game, "_shooter").GetComponent<SpriteRenderer>().sprite);

        // The bomb takes its cell and every egg around it, whatever the colours; the ceiling is back
        // at its first level.
        InGame.Set(game, "_compressorLevel", 2);
        Board(game, 1, (0, 0, 4), (0, 3, 2), (0, 4, 3), (0, 5, 2), (1, 3, 3));
        Park(game, 1, 4);
        Assert.Equal(new[] { true, true, false, false, false }, new[] { (0, 0), (0, 3), (0, 4), (0, 5), (1, 3) }.Select(c => BubbleManager._grid.Get(c.Item1, c.Item2) != null));
        Assert.Null(BubbleManager._grid.Get(1, 4));
        Assert.Equal(0, InGame.Get<int>(game, "_countBomb"));
        Assert.Equal(0, InGame.Get<int>(game, "_compressorLevel"));
    }

    [Fact]
    public void ShotParksAtTheCeilingAndBurstsPastTheLastRow()
    {
        BubbleManager game = Start(() => LevelController.easy = true);
        // Straight up with nothing in the way: the top row, in the column above the shooter.
        Board(game, 3, (0, 8, 2));
        Host.Run("shoot 270 700");
        Assert.Equal(Bubble.Type.Color3, BubbleManager._grid.Get(0, 4).type);

        // The board held so high that row 19 sits just above the shooter: the shot meets it where
        // row 20 would be, past the grid, and bursts.
        InGame.Set(game, "speedegg", 0f);
        InGame.Set(game, "resultPending", true);
        BubbleManager._boundRect = new LBRect(-243, 575.5f - 1000, 486, 1000);
        Bubble shot = Board(game, 3, (19, 3, 2), (19, 4, 2));
        Host.Run("shoot 270 700");
        Assert.Equal(2, BubbleManager._grid.Count);
        Assert.NotNull(shot.GetComponent<FallEffect>());
        Assert.Same(game.yolk0, shot.GetComponent<SpriteRenderer>().sprite);
        Assert.NotSame(shot, InGame.Get<Bubble>(game, "_shooter"));
    }
}
