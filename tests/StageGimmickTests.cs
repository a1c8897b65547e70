using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>Each stage's gimmick, switched on at stage select, acting on a Practice match against the computer.</summary>
public class StageGimmickTests
{
    /// <summary>Practice, both sides the fighter `right` steps from the first tile, then the stage (moves from TRAINING) with its gimmick on.</summary>
    static string[] Match(int right, string[] stage, string[] rules, string[] play)
    {
        var c = new List<string> { "press kb Return", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb Return", "wait 0.5" };
        for (int i = 0; i < 2; i++)
        {
            c.AddRange(Enumerable.Repeat("press kb RightArrow", right));
            c.AddRange(new[] { "press kb Return", "wait 0.3" });
        }
        c.AddRange(new[] { "press kb Return", "wait 0.3", "press kb Return", "wait 0.3" });
        c.AddRange(rules);
        c.Add("press kb Tab");
        c.AddRange(stage);
        c.AddRange(new[] { "screen", "press kb Return", "wait 4" });
        c.AddRange(play);
        return c.ToArray();
    }

    static string[] Screens(int right, string[] stage, string[] play, params string[] rules)
    {
        return HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(), Match(right, stage, rules, play)));
    }

    static string[] Every(double seconds, int times)
    {
        return Enumerable.Range(0, times).SelectMany(i => new[] { "wait " + seconds, "screen" }).ToArray();
    }

    static string[] Board(string screen)
    {
        return screen.Split('\n').SkipWhile(l => !l.StartsWith("board:")).Skip(1).SkipWhile(l => l.StartsWith("left ") || l.StartsWith("right ")).TakeWhile(l => l.StartsWith(" ") || l.StartsWith("[") || l.StartsWith("(")).ToArray();
    }

    static int Hits(string screen)
    {
        string line = screen.Split('\n').First(l => l.StartsWith("board:"));
        string[] w = line.Split(' ');
        return int.Parse(w[w.Length - 3]) + int.Parse(w[w.Length - 1]);
    }

    [Fact]
    public void CityShufflesTheBoardOnAHit()
    {
        string[] s = Screens(0, new[] { "press kb RightArrow", "press kb RightArrow" }, Every(0.25, 60));
        Assert.Contains("gimmickTitle: Shuffle", s[0]);
        Assert.Contains("music: City Theme", s[1]);
        int hit = System.Array.FindIndex(s, 2, x => x.Contains("board:") && Hits(x) > 0);
        Assert.True(hit > 2, "no hit was scored");
        // Left of the line, few blocks change in a quarter second of play; a shuffle changes most.
        string[] before = Board(s[hit - 1]), after = Board(s[hit]);
        int same = 0, changed = 0;
        for (int y = 0; y < before.Length; y++)
        {
            for (int x = 0; x < 9; x++)
            {
                char a = before[y][x], b = after[y][x];
                if ("RGBYPW".IndexOf(a) >= 0 && "RGBYPW".IndexOf(b) >= 0)
                {
                    if (a == b) same++;
                    else changed++;
                }
            }
        }
        Assert.True(changed > same, $"board not shuffled: {changed} changed, {same} kept");
    }

    [Fact]
    public void ForestGustsChangeWaveSpeed()
    {
        // Longer rounds (five hits, five shields for player 1), so a gust comes before the computer wins.
        var rules = new List<string> { "press kb O", "wait 0.3" };
        rules.AddRange(Enumerable.Repeat("press kb DownArrow", 6));
        rules.AddRange(Enumerable.Repeat("press kb RightArrow", 3));
        rules.AddRange(Enumerable.Repeat("press kb UpArrow", 2));
        rules.AddRange(Enumerable.Repeat("press kb RightArrow", 5));
        rules.Add("press kb Escape");
        string[] s = Screens(0, new[] { "press kb RightArrow" }, Every(1, 30), rules.ToArray());
        Assert.Contains("gimmickTitle: Gusts", s[0]);
        Assert.Contains("stage audio: Forest Wind (volume 0.00)", s[1]);
        Assert.Contains(s, x => x.Contains("stage audio: Forest Wind (volume 1.00)") && (x.Contains("(x0.80)") || x.Contains("(x1.20)")));
    }

    [Fact]
    public void ParkBlocksSendAnimalWaves()
    {
        string[] s = Screens(0, new[] { "press kb DownArrow" }, Every(0.5, 12));
        Assert.Contains("gimmickTitle: Park Blocks", s[0]);
        Assert.Contains(Board(s[1]), row => row.Contains('X'));
        // Animal waves run along the row of the block's own cell, so they show on the board (but
        // for a moment as one leaves it at the far wall).
        string[] animal = s.Where(x => x.Contains("waves:") && x.Split('\n').First(l => l.StartsWith("waves:")).Split(" animal").Length - 1 == Waves(x)).ToArray();
        int shown = animal.Count(x => Waves(x) == Board(x).Sum(row => row.Count(ch => ch == '<' || ch == '>')));
        Assert.True(animal.Length > 0 && shown * 2 > animal.Length, $"{shown} of {animal.Length} screens show the animal waves");
    }

    static int Waves(string screen)
    {
        return screen.Split('\n').First(l => l.StartsWith("waves:")).Count(ch => ch == '<' || ch == '>');
    }

    [Fact]
    public void FoodFestBringsWildBlocksAndSwitchesMusic()
    {
        // Gangsters, whose trait brings no wild blocks of its own.
        string[] s = Screens(1, new[] { "press kb DownArrow", "press kb RightArrow" }, Every(1, 15));
        Assert.Contains("gimmickTitle: Wild Feast", s[0]);
        Assert.True(Board(s[1]).Sum(row => row.Count(ch => ch == 'W')) >= 4, "few wild blocks:\n" + s[1]);
        // Both tracks play; the one heard switches to the side the line moved to.
        string heard = Heard(s[1]);
        Assert.Contains(s, x => Heard(x) != null && Heard(x) != heard);
    }

    static string Heard(string screen)
    {
        string line = screen.Split('\n').FirstOrDefault(l => (l.StartsWith("music:") || l.StartsWith("stage audio:")) && l.EndsWith("(volume 1.00)"));
        return line?.Substring(line.IndexOf(':') + 2);
    }

    [Fact]
    public void StageSelectEnteredAgainFromRandomSubmitsTraining()
    {
        // Both fighters random (their draws keep a random stage from being TRAINING); RANDOM
        // highlighted, Back, and stage select again.
        string[] pick = { "DownArrow", "DownArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "Return" };
        var c = new List<string> { "press kb Return", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb Return" };
        foreach (string key in pick.Concat(pick).Concat(new[] { "Return", "Return", "RightArrow", "RightArrow", "DownArrow", "Escape", "Return" }))
            c.AddRange(new[] { "press kb " + key, "wait 0.3" });
        c.AddRange(new[] { "screen", "press kb Return", "wait 4", "screen" });
        string[] s = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(), c.ToArray()));
        Assert.Contains("Canvas/StageSelect/levelNameLabel: Training", s[0]);
        Assert.Contains("music: Training Theme", s[1]);
    }
}
