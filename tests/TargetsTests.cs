using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

public class TargetsTests
{
    [Fact]
    public void TargetsGameRunsOutOfTimeAndItsHighScoreIsShownNextRun()
    {
        string data = HostRun.NewDataFolder();
        var commands = new List<string> { "press kb Return", "press kb DownArrow", "press kb DownArrow", "press kb Return", "press kb Return", "press kb Return", "press kb Return", "wait 5" };
        // Attack up and down the board until the time runs out (on the seeded boards some points targets are hit).
        for (int i = 0; i < 200; i++)
            commands.AddRange(new[] { "press kb Z", "wait 0.3", i % 10 < 5 ? "press kb UpArrow" : "press kb DownArrow", "wait 0.2" });
        commands.AddRange(new[] { "wait 10", "screen" });
        string end = HostRun.Screens(HostRun.Play(data, commands.ToArray()))[0];
        string next = HostRun.Screens(HostRun.Play(data, "press kb Return", "press kb DownArrow", "press kb DownArrow", "press kb Return", "screen"))[0];

        Assert.Contains("highscoreTitle: NEW HIGH SCORE!!", end);
        string score = Regex.Match(end, @"GameStat3/value: (\d+)").Groups[1].Value;
        Assert.NotEqual("0", score);
        Assert.Contains("newHighscoreLabel: " + score, end);
        // The match length is the time played, not zero.
        Assert.Matches(@"GameStat1/value: 1:\d\d", end);
        Assert.Contains("Canvas/GameSetup/HighScore/highScoreLabel: " + score, next);
    }
}
