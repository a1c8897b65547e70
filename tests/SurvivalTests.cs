using System.Text.RegularExpressions;
using Xunit;

public class SurvivalTests
{
    static int Label(string screen, string path) => int.Parse(Regex.Match(screen, Regex.Escape(path) + @": (\d+)").Groups[1].Value);

    [Fact]
    public void SurvivalEndsWhenPushedOutAndKeepsTheBestScoreForTheNextRun()
    {
        string data = HostRun.NewDataFolder();
        // Left alone the player is hit three times and pushed out; the rematch is another game.
        string[] screens = HostRun.Screens(HostRun.Play(data,
            "press kb Return", "press kb DownArrow", "press kb Return", "press kb Return", "press kb Return", "press kb Return",
            "wait 40", "screen", "press kb Z", "wait 40", "screen"));
        string[] next = HostRun.Screens(HostRun.Play(data, "press kb Return", "press kb DownArrow", "press kb Return", "screen"));

        Assert.Contains("board: line 3 of 12", screens[0]);
        Assert.Contains("ATTACK: REMATCH / CANCEL SWAP: QUIT", screens[0]);
        int first = Label(screens[0], "GameStat3/value"), second = Label(screens[1], "GameStat3/value");
        Assert.True(first > 0);
        // The rematch scores less, which must not replace the best.
        Assert.True(second < first);
        Assert.Equal(first, Label(next[0], "Canvas/GameSetup/HighScore/highScoreLabel"));
    }
}
