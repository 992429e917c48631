/*
 * Exercises the four game modes in two ways. The J-numbered tests play through the host with Play
 * and read the board, texts and ceiling out of each show. The rest load mode_2 in this process
 * through InGame, clear the static flags, lay out a small board by reflection and fire one aimed
 * shot. They then step frames until the banner, museum or results should appear. Start must come
 * before Board, Put and ShootAt, which all act on the static BubbleManager grid.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The stomped, endless, time trial and fossil modes.</summary>
public class ModeTests
{
    /// <summary>
    /// {0} is the mode suffix of the EnableLevel message, {1} the popup it opens and {2} the
    /// difficulty button clicked.
    /// </summary>
    const string Mode = "send Menu EnableMode ModePopup\nsend Menu EnableLevel{0} {1}\nsend {2} OnClick\nwait 1\n";

    static string[] Shows(string run)
    {
        // Splits at each echoed "> show" and drops the text before the first. Each piece is cut at
        // the next echoed command, so shows[i] is what the i-th show printed.
        return run.Split("> show\n").Skip(1).Select(s => s.IndexOf("\n> ") < 0 ? s : s.Substring(0, s.IndexOf("\n> "))).ToArray();
    }

    static string Value(string shown, string pattern) { return Regex.Match(shown, pattern).Groups[1].Value; }

    static int Ceiling(string shown) { return int.Parse(Value(shown, "ceiling: y (-?\\d+)")); }

    /// <summary>
    /// Board rows print with their index indented at the line start. The largest index is the
    /// lowest row in use, or -1 when no board line matched.
    /// </summary>
    static int LastRow(string shown) { return Regex.Matches(shown, "(?m)^ +(\\d+) ").Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(-1).Max(); }

    static string Repeat(string line, int times) { return string.Concat(Enumerable.Repeat(line + "\n", times)); }

    [Fact]
    public void J12_StompedCeilingShakesThenDropsAfterTheLevelsShotCount()
    {
        // Normal starts at level number 9, whose count is 6: the bar fills and the frame shakes at
        // the sixth shot, and the seventh drops the ceiling by a row.
        string[] shows = Shows(Play.Run(string.Format(Mode, "stomped", "LevelPopup", "normal") + "show\n"
            + Repeat("shoot 270 600", 6) + "show\nshoot 270 600\nwait 1\nshow"));
        Assert.Contains("Round 1 / Pretty easy!", shows[0]);
        Assert.Equal(Ceiling(shows[0]), Ceiling(shows[1]));
        Assert.Contains(", shaking", shows[1]);
        // The ceiling's y must fall by 30 to 47, about one row's step.
        Assert.InRange(Ceiling(shows[0]) - Ceiling(shows[2]), 30, 47);
        Assert.DoesNotContain("shaking", shows[2]);
        Assert.Contains("slider ProgressBar: 0.00", shows[2]);
    }

    [Fact]
    public void J13_EndlessSinksAddsRowsAndTheFlyingEggGivesBonus()
    {
        string[] shows = Shows(Play.Run(string.Format(Mode, "endless", "LevelPopup", "easy")
            + "show\nshoot 20 600\nwait 17.5\nshow\nwait 0.43\nshoot 270 600\nshow"));
        Assert.Equal(6, LastRow(shows[0]));
        // Twice the board sank two rows and two new rows came in from the top; the sand ran out,
        // the character came out with an egg, and the timer started again.
        Assert.True(LastRow(shows[1]) >= 10, shows[1]);
        Assert.Matches("flying: Whirley\\(Clone\\) at .* with an egg", shows[1]);
        Assert.Contains("slider SandBottom: 0.0", shows[1]);
        int before = int.Parse(Value(shows[1], "text Score: (\\d+)"));
        // Hitting the flying egg adds exactly 50 and flashes +50. The character line then no
        // longer ends with an egg.
        Assert.Equal(before + 50, int.Parse(Value(shows[2], "text Score: (\\d+)")));
        Assert.Contains("text FlashScore(Clone): +50", shows[2]);
        Assert.Matches("flying: Whirley\\(Clone\\) at [^\\n]*\\)\\n", shows[2]);
    }

    [Fact]
    public void J14_TimeTrialCountsRowsToGoAndRunsTheClock()
    {
        string[] shows = Shows(Play.Run(string.Format(Mode, "time", "LevelPopup", "hard") + "show\nshoot 270 600\nwait 2\nshow"));
        Assert.Contains("text TotalRows: 15", shows[0]);
        Assert.Equal(10, LastRow(shows[0]));
        Assert.Contains("text Minute: 00:\ntext Second: 00", shows[0]);
        // Each row that came in adds one to the rows still to go: 15 plus however far the last row
        // moved past 10.
        Assert.Contains("text TotalRows: " + (15 + LastRow(shows[1]) - 10), shows[1]);
        Assert.Contains("text Minute: 00:\ntext Second: 02", shows[1]);
    }

    [Fact]
    public void J15_FossilSpeedSinksTheHiddenFossilWithNewRowsOnTop()
    {
        string[] shows = Shows(Play.Run(string.Format(Mode, "fossil", "LevelFossilPopup", "speed") + "show\nshoot 20 600\nwait 25\nshow"));
        Assert.Contains("text RoundTitle: First Cambrian Fossil / Fragment #1", shows[0]);
        int start = int.Parse(Value(shows[0], "row (\\d+) col \\d+ carries Fragment"));
        // The fragment's row moves down by two while row 0 is refilled with nine cells of colours
        // 1 to 4.
        Assert.Equal(start + 2, int.Parse(Value(shows[1], "row (\\d+) col \\d+ carries Fragment")));
        Assert.Matches("(?m)^   0 [1-4]( [1-4]){8}$", shows[1]);
    }

    // In-process: a board set up so that one shot decides.

    static BubbleManager Start(Action flags)
    {
        // Mode, difficulty and game flags are statics that survive between tests, so every one is
        // cleared before the caller's lambda sets its own.
        LevelController.easy = LevelController.normal = LevelController.hard = LevelController.strategic = LevelController.speed = false;
        ModeController.isStomped = ModeController.isFossil = ModeController.isEndless = ModeController.isTime = false;
        BubbleManager._first = BubbleManager.istouch = true;
        BubbleManager._isWin = BubbleManager.paused = LoadGamePopup.load = false;
        flags();
        InGame.Load("mode_2");
        InGame.Frames(90);
        return UnityEngine.Object.FindObjectOfType<BubbleManager>();
    }

    static Bubble Put(BubbleManager game, int row, int col, Bubble.Type type)
    {
        // Calls the private bubble factory by reflection so the bubble is built as the game builds
        // it, at the cell centre with z -1. The bubble is then registered in the grid at that
        // index.
        MethodInfo one = typeof(BubbleManager).GetMethod("GetOneBubbleAtPosition", BindingFlags.Instance | BindingFlags.NonPublic);
        Bubble b = (Bubble)one.Invoke(game, new object[] { Misc.IndexToPosition(BubbleManager._boundRect, new Index(row, col), -1), type });
        BubbleManager._grid.Set(row, col, b);
        return b;
    }

    /// <summary>Empties the board, puts TYPE at the cells given and loads the shooter with TYPE.</summary>
    static void Board(BubbleManager game, Bubble.Type type, params (int row, int col)[] cells)
    {
        BubbleManager._grid.Reset();
        foreach (var cell in cells) Put(game, cell.row, cell.col, type);
        InGame.Get<Bubble>(game, "_shooter").type = type;
    }

    /// <summary>Touches the line from the shooter to the cell, lets go and runs frames until the shot
    /// has parked.</summary>
    static void ShootAt(BubbleManager game, int row, int col)
    {
        Vector3 at = Misc.IndexToPosition(BubbleManager._boundRect, new Index(row, col), 0);
        // Aims along the straight line from (0, -443.3) in board coordinates to the cell centre,
        // capping the touch at y 120. A centre at (100, 300) gives y 120 and x = 100 * 563.3 /
        // 743.3 ≈ 75.8. The +270 and +480 shift board coordinates into touch coordinates.
        float y = Math.Min(at.y, 120f), x = at.x * (y + 443.3f) / (at.y + 443.3f);
        Input.SetTouch(TouchPhase.Began, x + 270, y + 480);
        Engine.Step();
        Input.SetTouch(TouchPhase.Ended, x + 270, y + 480);
        // The i == 0 check forces one step even before _fired is set. Stepping then continues
        // while the shot flies, for at most 100 frames, and one extra frame follows once it stops.
        for (int i = 0; i < 100 && (i == 0 || InGame.Get<bool>(game, "_fired")); i++) Engine.Step();
        Engine.Step();
    }

    static string Text(GameObject go) { return go.GetComponent<Text>().text; }

    [Fact]
    public void StompedClearedBoardOpensNextRoundAndTheLastEndsWithResults()
    {
        BubbleManager game = Start(() => { ModeController.isStomped = LevelController.easy = true; });
        // Two Color1 bubbles at the top plus the shot below (0, 4) make three of one colour, which
        // empties the board.
        Board(game, Bubble.Type.Color1, (0, 3), (0, 4));
        ShootAt(game, 1, 4);
        Assert.Equal(0, BubbleManager._grid.Count);
        Assert.True(game.cleared.activeSelf);
        InGame.Frames(185);
        Assert.Equal("Round 2\nZig Zag", Text(game.fadeobject.gameObject));
        Assert.True(BubbleManager._grid.Count > 0 && !game.cleared.activeSelf);

        // Round 12 of hard is number 29, the last of the 30 levels: results follow, no round 13.
        InGame.Frames(90);
        // Setting the level number to 29 makes the next cleared board the last level's, which must
        // end in results rather than a new round.
        BubbleManager.number = 29;
        Board(game, Bubble.Type.Color1, (0, 3), (0, 4));
        ShootAt(game, 1, 4);
        InGame.Frames(125);
        Assert.False(game.abcd.activeSelf);
        Assert.Equal(BubbleManager.currentscore.ToString(), game.result_score.text);
        Assert.Equal(0, BubbleManager._grid.Count);
    }

    [Fact]
    public void TimeTrialReachingZeroRowsEndsWithTheTime()
    {
        BubbleManager game = Start(() => { ModeController.isTime = LevelController.easy = true; });
        // Row 0 is filled with Color1 under the two Color2 in row 1. After the Color2 shot at (2,
        // 4), the rows-to-go text must read 0 and the cleared banner must show.
        Board(game, Bubble.Type.Color2, (1, 3), (1, 4));
        for (int col = 0; col < 9; col++) Put(game, 0, col, Bubble.Type.Color1);
        InGame.Set(game, "timeBeforeNewRoot", 1);
        ShootAt(game, 2, 4);
        Assert.Equal("0", Text(game.total_rows));
        Assert.True(game.cleared.activeSelf);
        InGame.Frames(125);
        // The clock started with the shot and ran on under the banner for the 2 s before results.
        Assert.Equal("00:02", game.result_score.text);
        Assert.False(game.abcd.activeSelf);
    }

    [Fact]
    public void FreeingTheFossilWinsBonusMuseumNextLevelAndResultsAfterTheLast()
    {
        BubbleManager game = Start(() => { ModeController.isFossil = LevelController.strategic = true; });
        // Runs fossil level 0 and level 44, the last of the 45, on the same game object. Only the
        // second ends in results instead of a next level.
        foreach (int level in new[] { 0, 44 })
        {
            BubbleManager.levelnumber = level;
            Board(game, Bubble.Type.Color2, (0, 3), (0, 4));
            // The fragment is parented to the Color17 bubble at (1, 3). The shot at (1, 4)
            // completes three Color2 beside it.
            UnityEngine.Object.Instantiate(game.fragment).transform.parent = Put(game, 1, 3, Bubble.Type.Color17).transform;
            ShootAt(game, 1, 4);
            Assert.True(game.cleared.activeSelf);
            int score = BubbleManager.currentscore;
            InGame.Frames(245);
            // Freeing the fossil adds a 200 bonus and lights that level's fragment in the museum.
            Assert.Equal((score + 200).ToString(), Text(game.score));
            Assert.True(game.museum.GetComponent<Animator>().GetBool("isDisplayed"));
            Assert.Equal(1, game.buttonmuseum.fragments[level].GetComponent<Image>().color.a);
            game.buttonmuseum.NextLevelButton();
            InGame.Frames(30);
            if (level == 0) Assert.Equal("First Cambrian Fossil\nFragment #2", Text(game.fadeobject.gameObject));
        }
        Assert.False(game.abcd.activeSelf);
        Assert.Equal(BubbleManager.currentscore.ToString(), game.result_score.text);
    }
}
