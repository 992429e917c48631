using Xunit;

public class MenuTests
{
    [Fact]
    public void StartPlaysMusicAndBackKeyReachesAndroid()
    {
        string run = Play.Run("show", "key escape");
        Assert.Contains("music: Amazonas", run);
        Assert.Contains("android: onBackPressed", run);
    }
}
