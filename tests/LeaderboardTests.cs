using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The high scores and the ranking on the results, through the host against the leaderboard
/// stand-in this test run starts. The stand-in lives as long as the test process, so other tests may
/// have posted too: each test logs in under its own id and reads its own rows.
/// </summary>
public class LeaderboardTests
{
    /// <summary>A hard stomped game played to its end (shots spread along the bottom row score, then
    /// shots straight up push the board past the line), then the given commands. Colours are random:
    /// a game that scored nothing is played again.</summary>
    static (string run, int score) StompedGameOverThen(params string[] then)
    {
        List<string> commands = new List<string> { "send Menu EnableMode ModePopup", "send Menu EnableLevelstomped LevelPopup", "send hard OnClick", "wait 1" };
        for (int i = 0; i < 24; i++) commands.Add("shoot " + (70 + 57 * (i % 8)) + " 600");
        for (int i = 0; i < 50; i++) commands.Add("shoot 270 600");
        commands.Add("wait 8");
        commands.Add("show");
        for (int attempt = 0; attempt < 4; attempt++)
        {
            string run = Play.Run(commands.Concat(then).ToArray());
            Match score = Regex.Match(run, @"text ResultScore: (\d+)");
            if (score.Success && score.Groups[1].Value != "0") return (run, int.Parse(score.Groups[1].Value));
        }
        throw new Xunit.Sdk.XunitException("no game scored");
    }

    /// <summary>The row (1-based) where the board with this label prefix shows the name, and its score text.</summary>
    static (int row, string score) Row(string show, string board, string name)
    {
        Match row = Regex.Match(show, "text " + board + @"Name(\d): " + Regex.Escape(name) + "\n");
        Assert.True(row.Success, name + " is not on the " + board + " board:\n" + show);
        return (int.Parse(row.Groups[1].Value), Regex.Match(show, "text " + board + "Score" + row.Groups[1].Value + ": (.*)\n").Groups[1].Value);
    }

    static string After(string run, string command) { return run.Substring(run.LastIndexOf("> " + command)); }

    [Fact]
    public void HighScoresPostTheBestAfterAGameAndALoginPostsItAgain()
    {
        (string run, int score) = StompedGameOverThen("send BubbleManager OnMenu", "wait 1", "send HighScores OnOpen", "wait 1", "show",
            "send HighScores ReturnUserInfoFromNative {\"id\":\"60061\",\"name\":\"Lea\"}", "wait 1", "show");

        string opened = After(run, "send HighScores OnOpen");
        string device = SystemInfo.deviceUniqueIdentifier;
        Assert.Contains("post score successfully : {\"boardname\":\"BanDoAndroid11\",\"fid\":\"\"", opened);
        Assert.True(int.Parse(Row(opened, "Stomped", device).score) >= score);

        string login = After(run, "send HighScores ReturnUserInfoFromNative");
        Assert.Contains("post user info successfully", login);
        Assert.Equal(score.ToString(), Row(login, "Stomped", "Lea").score);
    }

    [Fact]
    public void ResultsShowTheTopNineAndALoginShowsTheRankThenTheBestIsCleared()
    {
        (string run, int score) = StompedGameOverThen("send ResultPopup ReturnFacebookIDFromNative \"\"", "wait 1",
            "send ResultPopup ReturnUserInfoFromNative {\"id\":\"70072\",\"name\":\"Noor\"}", "wait 1", "show",
            "send BubbleManager OnMenu", "wait 1", "send HighScores OnOpen", "wait 1", "show");

        string beforeLogin = run.Substring(0, run.IndexOf("> send ResultPopup ReturnUserInfoFromNative"));
        Assert.Equal(2, Regex.Matches(beforeLogin, "get user ranking request: .*\"boardname\":\"BanDoAndroid11\".*\"fid\":\"-1\",\"maxtop\":\"8\"").Count);
        Assert.Contains("text RankText: LOGIN  TO  FACEBOOK  FOR  UPDATE  SCORE", beforeLogin);
        Assert.DoesNotContain("YourRank", beforeLogin);

        string login = After(run, "send ResultPopup ReturnUserInfoFromNative").Split("> send BubbleManager OnMenu")[0];
        Assert.Contains("\"fid\":\"70072\",\"expired\":\"604800000\",\"score\":\"" + score + "\"", login);
        (int rank, string shown) = Row(login, "Rank", "Noor");
        Assert.Equal(score.ToString(), shown);
        Assert.Contains("text YourRank: BEST YOUR RANK:" + rank + "\n", login);
        Assert.DoesNotContain("RankText", login);

        string opened = After(run, "send HighScores OnOpen");
        Assert.DoesNotContain("post score", opened);
        Assert.Equal(score.ToString(), Row(opened, "Stomped", "Noor").score);
    }

    /// <summary>Ends a time trial in-process after the given seconds; the data folder keeps the best time.</summary>
    static string TimeTrialEndedAfter(float seconds)
    {
        ModeController.isEndless = ModeController.isStomped = ModeController.isFossil = false;
        ModeController.isTime = true;
        LevelController.easy = LevelController.normal = LevelController.strategic = LevelController.speed = false;
        LevelController.hard = true;
        InGame.Load("mode_2");
        InGame.Frames(30);
        BubbleManager.timecounter = seconds;
        InGame.Set(Object.FindObjectOfType<BubbleManager>(), "timeBeforeNewRoot", 0);
        InGame.Frames(150);
        Assert.Equal((int)seconds, PlayerPrefs.GetInt("best4"));
        return Application.persistentDataPath;
    }

    [Fact]
    public void TimeTrialBoardPutsTheShortestTimeFirstAsMinutesAndSeconds()
    {
        string slow = TimeTrialEndedAfter(605.7f), fast = TimeTrialEndedAfter(75.2f);
        Play.RunIn(slow, "send HighScores ReturnFacebookIDFromNative 80081", "wait 1");
        string show = Play.RunIn(fast, "send HighScores ReturnFacebookIDFromNative 80082", "send HighScores OnOpen", "wait 1", "show");

        (int fastRow, string fastTime) = Row(show, "TimeTrial", "80082");
        (int slowRow, string slowTime) = Row(show, "TimeTrial", "80081");
        Assert.Equal("01:15", fastTime);
        Assert.Equal("10:05", slowTime);
        Assert.True(fastRow < slowRow);
    }
}
