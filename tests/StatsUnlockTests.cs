using System.IO;
using Xunit;

/// <summary>XP from a match, the level it reaches and the palette it unlocks, kept in the stats file across restarts.</summary>
public class StatsUnlockTests
{
    static readonly string[] Practice = { "press kb Return", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb Return", "wait 0.5" };

    [Fact]
    public void AMatchToALevelUpUnlocksAPaletteKeptAfterARestart()
    {
        string data = HostRun.NewDataFolder();
        // Earlier matches left 480 XP, 20 short of level 1.
        File.WriteAllText(Path.Combine(data, "stats.txt"), "{\"XP\":480}");
        var match = new System.Collections.Generic.List<string>(Practice);
        // Both Chameleons, normal computer; the rules set one point to win and no time limit; Training.
        match.AddRange(new[] { "press kb Return", "wait 0.3", "press kb Return", "wait 0.3", "press kb Return", "wait 0.3", "press kb Return", "wait 0.3",
            "press kb O", "wait 0.3", "press kb LeftArrow", "press kb DownArrow", "press kb RightArrow", "press kb RightArrow", "press kb RightArrow", "press kb RightArrow",
            "press kb Escape", "wait 0.3", "press kb Return", "wait 30", "screen" });
        string end = HostRun.Screens(HostRun.Play(data, match.ToArray()))[0];
        Assert.Contains("GameStat2/value: 1", end);
        Assert.Contains("XP EARNED", end);
        Assert.Contains("/1100", end);
        Assert.Contains("levelText: 1", end);
        Assert.Contains("SkinUnlocked/paletteName: Chameleon Alt", end);

        var setup = new System.Collections.Generic.List<string>(Practice);
        setup.AddRange(new[] { "press kb Tab", "screen", "press kb RightArrow", "wait 0.3", "press kb Tab", "screen" });
        string[] s = HostRun.Screens(HostRun.Play(data, setup.ToArray()));
        Assert.Contains("characterPortrait: [CHAMELEON Palette 1]", s[0]);
        // The Gangster's second palette needs level 2.
        Assert.Contains("characterPortrait: [GANGSTER Palette 0]", s[1]);
    }
}
