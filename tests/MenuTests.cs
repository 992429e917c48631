/*
 * Drives the menu through the host process. Each Play run types commands, and the asserts search
 * its transcript for printed slider values, music, popups, Android calls and the flying character.
 * Popups reads the popup list from the last show.
 */
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
    /// <summary>The popups line of the last show in the transcript.</summary>
    static string Popups(string run)
    {
        // Every show prints a "popups:" line. Taking the last match ignores earlier shows in the
        // same run, and an empty list trims to "".
        MatchCollection shown = Regex.Matches(run, "popups: (.*)");
        return shown[shown.Count - 1].Groups[1].Value.Trim();
    }

    [Fact]
    public void StartPlaysMusicRestoresVolumesAndBackKeyReachesAndroid()
    {
        // Both runs share one data folder, so the slider values set in the first run are what the
        // second run starts with.
        string data = Play.NewData();
        Play.RunIn(data, "send Menu EnableOptions OptionsPopup", "send MusicSlider value 0.3", "send SoundSlider value 0.6", "wait 0.1");
        // With every popup closed, the back key is left for the Android side, which prints
        // onBackPressed.
        string run = Play.RunIn(data, "send Menu EnableOptions OptionsPopup", "show", "send Menu DisableOptions OptionsPopup", "key escape");
        Assert.Contains("slider MusicSlider: 0.30", run);
        Assert.Contains("slider SoundSlider: 0.60", run);
        Assert.Contains("music: Amazonas (volume 0.30)", run);
        Assert.Contains("android: onBackPressed", run);
    }

    [Fact]
    public void LevelButtonLoadsTheGameInTheChosenModeAndDifficulty()
    {
        string run = Play.Run("send Menu EnableMode ModePopup", "send Menu EnableLeveltime LevelPopup", "show",
            "send normal OnClick", "wait 0.5", "show");
        Assert.Contains("LevelPopup", run);
        Assert.Contains("android: analyticsTime", run);
        Assert.Contains("scene: mode_2", run);
        Assert.Contains("text ModeTitle: NORMAL TIME TRIAL", run);
    }

    [Fact]
    public void OptionsPopupOpensAndCloses()
    {
        string open = Play.Run("send Menu EnableOptions OptionsPopup", "show");
        Assert.Equal("OptionsPopup", Popups(open));
        string closed = Play.Run("send Menu EnableOptions OptionsPopup", "send Menu DisableOptions OptionsPopup", "show");
        Assert.Equal("", Popups(closed));
    }

    [Fact]
    public void BackKeyClosesThePopupOnTopFirst()
    {
        // Four back presses in turn. The first closes Options, and the second closes only
        // LevelFossilPopup, leaving ModePopup under it. The third closes ModePopup, and only the
        // fourth, on a bare menu, reaches Android, once.
        string run = Play.Run("send Menu EnableOptions OptionsPopup", "key escape", "wait 0.2", "show",
            "send Menu EnableMode ModePopup", "send Menu EnableLevelfossil LevelFossilPopup", "key escape", "wait 0.2", "show",
            "key escape", "wait 0.2", "show", "key escape");
        MatchCollection shown = Regex.Matches(run, "popups: (.*)");
        Assert.Equal("", shown[0].Groups[1].Value.Trim());
        Assert.Equal("ModePopup", shown[1].Groups[1].Value.Trim());
        Assert.Equal("", shown[2].Groups[1].Value.Trim());
        Assert.Single(Regex.Matches(run, "android: onBackPressed"));
    }

    [Fact]
    public void MoreAppsAsksAndroidForItsList()
    {
        Assert.Contains("android: showAdsListApp", Play.Run("send Menu ShowListApp"));
    }

    [Fact]
    public void CharacterFliesBouncesAtTheSidesAndLeavesAtTheTop()
    {
        // The first show finds the character in flight. By the second, 5 s later, it has left, so
        // exactly one "flying:" line appears.
        string run = Play.Run("wait 1.5", "show", "wait 5", "show");
        Match flying = Regex.Match(run, @"flying: Whirley at \((-?[\d.]+), (-?[\d.]+)");
        Assert.True(float.Parse(flying.Groups[1].Value) < 160, "turned back at the right side");
        Assert.True(float.Parse(flying.Groups[2].Value) > -300, "climbed");
        Assert.Single(Regex.Matches(run, "flying:"));
    }
}
