/*
 * Covers saving and continuing, pause, results and play again. The J-numbered tests run the host
 * through Play, then check each show's texts and the files the host left in its data folder:
 * slotN.txt saves and PlayerPrefs.txt, read here as tab-separated lines. The rest run in this
 * process. StartTimeTrial resets the static flags and loads a hard time trial. The tests then
 * round-trip a crowded board, feed a foreign save file, decode slot labels and call the private
 * game-over callback to check stored bests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Saving and continuing, pause, results, play again.</summary>
public class SaveTests
{
    const string Stomped = "send Menu EnableMode ModePopup\nsend Menu EnableLevelstomped LevelPopup\n";
    const string Endless = "send Menu EnableMode ModePopup\nsend Menu EnableLevelendless LevelPopup\n";
    const string TimeTrial = "send Menu EnableMode ModePopup\nsend Menu EnableLeveltime LevelPopup\n";
    /// <summary>
    /// {0} is the SavePopup message naming the slot, and {1} is the name typed into InputText
    /// before the save is confirmed.
    /// </summary>
    const string SaveAs = "send BubbleManager SaveGameButton\nsend SavePopup {0}\nsend BubbleManager SaveGameButton1\nsend InputText text {1}\nsend BubbleManager SaveGameButton2\n";

    /// <summary>What each show printed, in order.</summary>
    static string[] Shows(string run)
    {
        // Each piece is cut at the next echoed command, so a show's text stops where the next
        // typed command begins.
        return run.Split("> show\n").Skip(1).Select(s => s.IndexOf("\n> ") < 0 ? s : s.Substring(0, s.IndexOf("\n> "))).ToArray();
    }

    static string Text(string shown, string name)
    {
        Match m = Regex.Match(shown, "text " + name + ": (.*)");
        // Returns null rather than "" when the text was not printed, so a missing text and an
        // empty one stay apart.
        return m.Success ? m.Groups[1].Value : null;
    }

    /// <summary>
    /// The board part of a show runs from its start to the end of the "shooter:" line, leaving out
    /// the score and popup lines after it.
    /// </summary>
    static string Board(string shown) { return shown.Substring(0, shown.IndexOf("\n", shown.IndexOf("shooter:"))); }

    static string Pref(string data, string key)
    {
        string line = File.ReadAllLines(Path.Combine(data, "PlayerPrefs.txt")).FirstOrDefault(l => l.StartsWith(key + "\t"));
        // Matches the line whose key is followed by a tab. The value is its third tab-separated
        // field, and a missing key gives null.
        return line == null ? null : line.Split('\t')[2];
    }

    [Fact]
    public void J17_SavesToNamedSlotAndAutosavesEveryFifthShot()
    {
        string data = Play.NewData();
        // Five shots bring the autosave into slot 1, labelled AUTO SAVE. The named save then goes
        // to slot 3 as Bob, and the last SaveGameButton lets the show print the slot labels.
        string run = Play.RunIn(data, Stomped + "send easy OnClick\nwait 1\nshoot 270 600\nshoot 120 600\nshoot 420 600\nshoot 200 600\nshoot 340 600\n"
            + string.Format(SaveAs, "slot3", "Bob") + "send BubbleManager UnpauseGame\nwait 0.2\nsend BubbleManager SaveGameButton\nshow");
        string shown = Shows(run)[0];
        Assert.Matches("^Easy-Stomped / .+ / AUTO SAVE$", Text(shown, "SaveSlotText1"));
        Assert.Matches("^Easy-Stomped / .+ / Bob$", Text(shown, "SaveSlotText3"));
        // The label's " / " parts are stored under the slot key with a literal backslash-n between
        // them.
        Assert.Equal(Text(shown, "SaveSlotText3").Replace(" / ", "\\n"), Pref(data, "slot3"));
        Assert.True(File.Exists(Path.Combine(data, "slot1.txt")) && File.Exists(Path.Combine(data, "slot3.txt")));
        Assert.False(File.Exists(Path.Combine(data, "slot2.txt")));
    }

    [Fact]
    public void J5_ContinueRestoresSlotShowsEmptyNoticeAndCancelClearsChoice()
    {
        string data = Play.NewData();
        string saved = Shows(Play.RunIn(data, Stomped + "send normal OnClick\nwait 1\nshoot 270 600\nshoot 120 600\n"
            + string.Format(SaveAs, "slot4", "Zed") + "show"))[0];
        string pick = "send ContinuePopup OnSlot4\n";
        // Checks in order: slot 2 shows as empty, and picking slot 4 then Cancel lets hard time
        // trial start fresh. Picking slot 4 then backing out twice lets hard endless start fresh.
        // Finally slot 4 is picked and played, restoring Normal Stomped with the saved board and
        // score.
        string[] shows = Shows(Play.RunIn(data, "send Menu EnableSave ContinuePopup\nsend ContinuePopup OnSlot2\nshow\nsend ContinuePopup Ok\n"
            + pick + "send ContinuePopup Cancel\n" + TimeTrial + "send hard OnClick\nwait 0.5\nshow\nsend BubbleManager PauseGame\nsend BubbleManager OnMenu\n"
            + "send Menu EnableSave ContinuePopup\n" + pick + "key escape\nwait 0.2\nkey escape\nwait 0.2\n" + Endless + "send hard OnClick\nwait 0.5\nshow\n"
            + "send BubbleManager PauseGame\nsend BubbleManager OnMenu\nsend Menu EnableSave ContinuePopup\n" + pick + "show\nsend ContinuePopup OnPlay\nwait 0.5\nshow"));
        Assert.Contains("text EmptyNotice: THIS SLOT IS EMPTY", shows[0]);
        Assert.Contains("text TotalRows: 15", shows[1]);
        Assert.DoesNotContain("RoundTitle", shows[1]);
        Assert.Contains("text ModeTitle: HARD ENDLESS", shows[2]);
        Assert.DoesNotContain("RoundTitle", shows[2]);
        Assert.Matches("^Normal-Stomped / .+ / Zed$", Text(shows[3], "SlotLabel"));
        Assert.Equal(Text(shows[3], "SlotLabel"), Text(shows[3], "Slot4"));
        Assert.Contains("text ModeTitle: NORMAL STOMPED", shows[4]);
        Assert.Equal(Board(saved), Board(shows[4]));
        Assert.Equal(Text(saved, "Score"), Text(shows[4], "Score"));
    }

    [Fact]
    public void J16_PauseAndResumeByButtonAndBackKeyThenMenu()
    {
        string run = Play.Run(TimeTrial + "send normal OnClick\nwait 1\nshoot 270 600\nwait 2\nshow\nsend BubbleManager PauseGame\nwait 3\nshow\n"
            + "send BubbleManager UnpauseGame\nwait 2\nshow\nkey escape\nwait 3\nshow\nkey escape\nwait 2\nshow\nsend BubbleManager PauseGame\nsend BubbleManager OnMenu\nwait 0.5\nshow");
        string[] shows = Shows(run);
        // Reads the clock's seconds from the first five shows. They stay unchanged across each
        // pause, by button and then by back key, and rise 2 to 3 across each resume.
        int[] second = shows.Take(5).Select(s => int.Parse(Text(s, "Second"))).ToArray();
        Assert.Equal(second[0], second[1]);
        Assert.InRange(second[2] - second[1], 2, 3);
        Assert.Equal(second[2], second[3]);
        Assert.InRange(second[4] - second[3], 2, 3);
        Assert.Contains("text PauseTitle: PAUSED", shows[1]);
        Assert.Contains("text PauseTitle: PAUSED", shows[3]);
        Assert.DoesNotContain("PAUSED", shows[2] + shows[4]);
        // Going to the menu loads screen_1 straight after the command.
        Assert.Contains("> send BubbleManager OnMenu\nscene: screen_1", run);
        Assert.Contains("music: Amazonas", shows[5]);
    }

    [Fact]
    public void J18_ResultsShowScoreKeepBestAndClearAutosave()
    {
        string data = Play.NewData();
        string[] shows = Shows(Play.RunIn(data, Endless + "send hard OnClick\nwait 1\nshoot 270 600\nshoot 120 600\nshoot 420 600\nshoot 200 600\nshoot 340 600\nshow\nwait 90\nshow"));
        string score = Text(shows[0], "Score");
        Assert.Equal("ENDLESS PUZZLE HIGH SCORES", Text(shows[1], "ResultTitle"));
        Assert.Equal("Best Combo:", Text(shows[1], "ResultBestLabel"));
        Assert.Equal(score, Text(shows[1], "ResultScore"));
        Assert.Matches("^\\d\\d:\\d\\d$", Text(shows[1], "ResultTime"));
        // A score of 0 leaves no best1 entry, so null is expected then.
        Assert.Equal(score == "0" ? null : score, Pref(data, "best1"));
        // Game over removes the slot 1 autosave. The slot list still labels slot 1 AUTO SAVE while
        // reporting it empty.
        Assert.False(File.Exists(Path.Combine(data, "slot1.txt")));
        string menu = Shows(Play.RunIn(data, "send Menu EnableSave ContinuePopup\nsend ContinuePopup OnSlot1\nshow"))[0];
        Assert.Equal("AUTO SAVE", Text(menu, "Slot1"));
        Assert.Contains("text EmptyNotice: THIS SLOT IS EMPTY", menu);
    }

    [Fact]
    public void J19_PlayAgainFromResultsAndFromPauseStartsTheModeAfresh()
    {
        // shows[0] holds the results and shows[1] the game started from them. shows[2] is a paused
        // game after three shots, and shows[3] the game restarted from pause.
        string[] shows = Shows(Play.Run(Endless + "send hard OnClick\nwait 1\nshoot 270 600\nwait 90\nshow\nsend PlayAgain OnAgain\nwait 1\nshow\n"
            + "shoot 270 600\nshoot 120 600\nshoot 420 600\nsend BubbleManager PauseGame\nshow\nsend PlayAgain PlayAgain1\nwait 1\nshow"));
        Assert.Contains("ResultPopup", shows[0]);
        foreach (string fresh in new[] { shows[1], shows[3] })
        {
            Assert.Contains("text ModeTitle: HARD ENDLESS", fresh);
            Assert.Equal("0", Text(fresh, "Score"));
            // A fresh hard endless board has row 6 but no row 7 and prints no "." in its board
            // part, while the board after three shots does.
            Assert.Contains("\n   6 ", fresh);
            Assert.DoesNotContain("\n   7 ", fresh);
            Assert.DoesNotContain(".", Board(fresh));
            Assert.DoesNotContain("ResultPopup", fresh);
            Assert.DoesNotContain("PAUSED", fresh);
        }
        Assert.Contains(".", Board(shows[2]));
    }

    static BubbleManager StartTimeTrial()
    {
        // Statics survive between in-process tests, so every mode and difficulty flag is set
        // explicitly, with level 0 and LoadGamePopup.load cleared.
        LevelController.easy = LevelController.normal = LevelController.strategic = LevelController.speed = false;
        LevelController.hard = true;
        ModeController.isStomped = ModeController.isFossil = ModeController.isEndless = false;
        ModeController.isTime = true;
        BubbleManager._first = true;
        BubbleManager.levelnumber = 0;
        LoadGamePopup.load = false;
        InGame.Load("mode_2");
        InGame.Frames(2);
        return Object.FindObjectOfType<BubbleManager>();
    }

    static string Cells()
    {
        BubbleGrid grid = BubbleManager._grid;
        // The first 20 rows of every column as one string, "." for an empty cell and the type
        // otherwise, so whole boards compare as strings.
        return string.Join(",", Enumerable.Range(0, 20 * GameConfig.cols).Select(i => grid.Get(i / GameConfig.cols, i % GameConfig.cols)).Select(b => b == null ? "." : b.type.ToString()));
    }

    [Fact]
    public void SaveFileRoundTripsAndBinderRefusesForeignType()
    {
        BubbleManager game = StartTimeTrial();
        BubbleManager.timecounter = 83.5f;
        InGame.Set(game, "timeBeforeNewRoot", 12);
        MethodInfo egg = typeof(BubbleManager).GetMethod("GetOneBubbleAtPosition", BindingFlags.Instance | BindingFlags.NonPublic);
        // Fills every empty cell of rows 0 to 15 with Color2, one column fewer on odd rows, giving
        // over 120 bubbles to save.
        for (int i = 0; i < 16; i++)
            for (int j = 0; j < GameConfig.cols - i % 2; j++)
                if (BubbleManager._grid.Get(i, j) == null)
                    BubbleManager._grid.Set(i, j, (Bubble)egg.Invoke(game, new object[] { Misc.IndexToPosition(BubbleManager._boundRect, new Index(i, j), -1), Bubble.Type.Color2 }));
        Assert.True(BubbleManager._grid.Count > 120);
        string board = Cells();
        string hand = InGame.Get<Bubble>(game, "_shooter").type + " " + InGame.Get<Bubble>(game, "_next").type;
        game.SaveGame("trip.txt");
        // LoadTimeTrial rebuilds the board and timeBeforeNewRoot is set to 40, so only a working
        // load brings back the saved cells and 12.
        game.LoadTimeTrial();
        InGame.Set(game, "timeBeforeNewRoot", 40);
        Assert.True(game.loadGame("trip.txt"));
        Assert.Equal(board, Cells());
        Assert.Equal(hand, InGame.Get<Bubble>(game, "_shooter").type + " " + InGame.Get<Bubble>(game, "_next").type);
        Assert.Equal(83.5f, BubbleManager.timecounter);
        Assert.Equal(12, InGame.Get<int>(game, "timeBeforeNewRoot"));
        // 83.5 s shows as "01:" and "23": the minute text carries the colon.
        Assert.Equal("01:23", game.minute.GetComponent<UnityEngine.UI.Text>().text + game.second.GetComponent<UnityEngine.UI.Text>().text);

        using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, "foreign.txt")))
            new BinaryFormatter().Serialize(file, new List<string> { "0;0;Color1" });
        Assert.False(game.loadGame("foreign.txt"));
        Assert.Contains(InGame.Printed, p => p.StartsWith("Unexpected type in save file"));
        Assert.Equal(board, Cells());
    }

    [Fact]
    public void SlotLabelSetsDifficultyAndModeInEitherLanguage()
    {
        InGame.Load("screen_1");
        InGame.Frames(1);
        LoadGame load = Object.FindObjectOfType<LoadGame>();
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "slot2.txt"), "");
        load.t2.text = "Bình Thường-Thời gian\n13/12/2026 10:00:00\nAnn";
        // Difficulty and mode come from the label's first line. This one is in the other language
        // and must select normal time trial.
        load.OnSlot2();
        Assert.True(LevelController.normal && ModeController.isTime && LoadGame.isConfirm);
        Assert.False(LevelController.easy || LevelController.hard || ModeController.isEndless || ModeController.isStomped || ModeController.isFossil);
        InGame.Load("screen_1");
        InGame.Frames(1);
        load = Object.FindObjectOfType<LoadGame>();
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "slot3.txt"), "");
        load.t3.text = "Strategic-Fossil\n12/13/2026 10:00:00\nBob";
        load.OnSlot3();
        Assert.True(LevelController.strategic && ModeController.isFossil);
        Assert.False(LevelController.normal || LevelController.speed || ModeController.isTime);
        // isConfirm is static, so it is reset here.
        LoadGame.isConfirm = false;
    }

    [Fact]
    public void BestIsKeptPerModeAndTimeTrialKeepsTheLowestTime()
    {
        BubbleManager game = StartTimeTrial();
        MethodInfo lose = typeof(BubbleManager).GetMethod("loseCallback", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (float time in new[] { 75.6f, 80f, 60.2f })
        {
            BubbleManager.timecounter = time;
            lose.Invoke(game, null);
            // The best time is floored and replaced only by a lower one: 75.6 stores 75, 80 leaves
            // 75, and 60.2 stores 60.
            Assert.Equal(time == 80f ? 75 : Mathf.FloorToInt(time), PlayerPrefs.GetInt("best4"));
        }
        ModeController.isTime = false;
        ModeController.isEndless = true;
        // In endless, a score of 300 under a best of 500 leaves best1 at 500, and the time trial's
        // best4 stays 60.
        PlayerPrefs.SetInt("best1", 500);
        BubbleManager.currentscore = 300;
        lose.Invoke(game, null);
        Assert.Equal(500, PlayerPrefs.GetInt("best1"));
        Assert.Equal(60, PlayerPrefs.GetInt("best4"));
    }
}
