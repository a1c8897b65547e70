using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class DoublesTests
{
    [Fact]
    public void FourPlayersTagAndATeamWinsARound()
    {
        var c = new List<string> { "connect joy", "connect joy", "connect joy", "press kb Return", "wait 0.5", "press kb UpArrow", "wait 0.3", "press kb Return", "wait 0.5" };
        foreach (string j in new[] { "joy1", "joy2", "joy3" })
            c.AddRange(new[] { $"press {j} A", "wait 0.3" });
        // Rules: hits to win 1 (sixth option), so one hit takes the round.
        c.AddRange(new[] { "press kb O", "wait 0.5" });
        for (int i = 0; i < 6; i++) c.AddRange(new[] { "press kb DownArrow", "wait 0.3" });
        c.AddRange(new[] { "press kb LeftArrow", "wait 0.3", "press kb LeftArrow", "wait 0.3", "press kb Escape", "wait 0.5" });
        foreach (string p in new[] { "kb Return", "joy1 A", "joy2 A", "joy3 A", "kb Return", "kb Return" })
            c.AddRange(new[] { "press " + p, "wait 1" });
        c.AddRange(new[] { "wait 4", "screen" });
        // The left attacker (keyboard) attacks along the bottom opponent's row, then the top one's,
        // while the right attacker (joy1) attacks along the top left member's row.
        string[] kb = { "LeftArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "UpArrow\nUpArrow\nUpArrow\nUpArrow", "LeftArrow", "LeftArrow", "LeftArrow", "LeftArrow", "LeftArrow" };
        for (int i = 0; i < kb.Length; i++)
        {
            foreach (string k in kb[i].Split('\n')) c.AddRange(new[] { "press kb " + k, "wait 0.2" });
            if (i < 6) c.AddRange(new[] { "press joy1 " + (i == 0 ? "DPadRight" : "DPadLeft"), "wait 0.2", "press joy1 A" });
            c.AddRange(new[] { "press kb Z", "wait 0.6", "screen" });
        }
        string[] s = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(), c.ToArray()));
        Assert.Contains("_Player1/Sprite/TagTeamIndicator(Clone)/titleText: ATTACK", s[0]);
        Assert.Contains("_Player3/Sprite/TagTeamIndicator(Clone)/titleText: DEFEND", s[0]);
        string won = s.First(x => x.Contains("/Round1/check: WON"));
        // The scoring team tagged: its attacker now defends and its partner attacks.
        Assert.Matches(@"_Player([12])/Sprite/TagTeamIndicator\(Clone\)/titleText: DEFEND", won);
        Assert.Matches(@"_Player[34]/Sprite/TagTeamIndicator\(Clone\)/titleText: ATTACK", won);
        Assert.Matches(@"hits left (1 right 0|0 right 1)", won);
        Assert.Contains(s, x => x.Contains("UI/Result: KO!!"));
    }
}
