using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ControlProfileTests
{
    /// <summary>
    /// Options / Controls: a profile "Bo" typed on the on-screen keyboard (shift for the capital),
    /// Attack moved from Z to A and confirmed; a second new profile maps from the defaults, not from
    /// "Bo"; after a restart on the same data, the profile picked in Versus setup makes A attack in
    /// the match and Z not.
    /// </summary>
    [Fact]
    public void ProfileMadeRemappedSavedAndLoadedInTheMatch()
    {
        string data = HostRun.NewDataFolder();
        var make = new List<string> { "press kb DownArrow", "press kb DownArrow", "press kb Return", "wait 1",
            "press kb Return", "wait 0.5", "press kb Return", "wait 0.5", "press kb Return" };
        // Keys: abc def ghi / jkl mno pqrs / tuv wxyz shift / space del done.
        foreach (string k in "R R D D s U U L L s s D R s s s . D D R s".Split(' '))
            make.Add(k == "." ? "screen" : "press kb " + Key(k));
        make.AddRange(new[] { "wait 0.5", "press kb Return", "wait 0.3", "press kb A", "wait 0.3", "screen" });
        make.AddRange(Enumerable.Repeat("press kb DownArrow", 5).Append("press kb Return").Append("wait 0.5"));
        // A second new name, "g" and spaces past the limit of 12, maps from the defaults.
        make.AddRange(new[] { "press kb Return", "wait 0.5", "press kb Return", "wait 0.5" });
        foreach (string k in ("U U U s D D D L L" + string.Concat(Enumerable.Repeat(" s", 12)) + " . R R s").Split(' '))
            make.Add(k == "." ? "screen" : "press kb " + Key(k));
        make.AddRange(new[] { "wait 0.5", "screen" });
        string[] made = HostRun.Screens(HostRun.Play(data, make.ToArray()));
        Assert.Contains("Keyboard/displayText: Bo\n", made[0]);
        Assert.Contains("Keyboard/Key5/cursor: >\n", made[0]);
        Assert.Contains("ControlMapper/Attack/Button: A\n", made[1]);
        Assert.Contains("ControlMapper/Attack/cursor: >\n", made[1]);
        Assert.Contains("Keyboard/characterLimitText: 12/12\n", made[2]);
        Assert.Contains("ControlMapper/Attack/Button: Z\n", made[3]);

        var play = new List<string> { "press kb Return", "wait 0.5", "press kb Return", "wait 1", "press kb Return",
            "wait 0.3", "press kb Tab", "wait 0.3", "screen", "press kb DownArrow", "wait 0.3", "press kb Return",
            "wait 0.3", "connect joy", "press joy1 A", "wait 0.3", "press joy1 A", "wait 0.3", "press kb Return",
            "wait 1", "press kb Return", "wait 8" };
        play.AddRange(Walk("Z", "UpArrow"));
        play.AddRange(Walk("A", "DownArrow"));
        string[] seen = HostRun.Screens(HostRun.Play(data, play.ToArray()));
        Assert.Contains("ProfileName(Clone)/nameText: Bo\n", seen[0]);
        Assert.Contains("hits left 0 right 0", seen[1]);
        Assert.DoesNotContain("hits left 0 right 0", seen[2]);
    }

    /// <summary>A joystick's remap is saved on confirm and comes back when its seat picks the profile again.</summary>
    [Fact]
    public void JoystickRemapIsSavedOnConfirm()
    {
        var c = new List<string> { "connect joy", "press kb Return", "press kb Escape", "press kb DownArrow",
            "press kb DownArrow", "press kb Return", "wait 1", "press kb Return", "wait 0.5" };
        foreach (string b in "A A A DPadLeft DPadUp A A Y DPadDown DPadDown DPadDown DPadDown DPadDown A A DPadDown A".Split(' '))
            c.AddRange(new[] { "press joy1 " + b, "wait 0.2" });
        c.Add("screen");
        string screen = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(), c.ToArray()))[0];
        Assert.Contains("ControlMapper/controllerType: JOYSTICK\n", screen);
        Assert.Contains("ControlMapper/Attack/Button: Y\n", screen);
    }

    /// <summary>A name typed on the keyboard at Versus setup is listed when the profile list opens again, and can be picked.</summary>
    [Fact]
    public void NameAddedAtSetupIsListedAndPicked()
    {
        var c = new List<string> { "press kb Return", "press kb Return", "wait 0.5", "press kb Return", "wait 0.3", "press kb Tab", "wait 0.3",
            "press kb Return", "wait 0.5", "press kb Return", "wait 1" };
        // "a", then down to done.
        foreach (string k in "D D D R R s".Split(' '))
            c.AddRange(new[] { "press kb " + Key(k), "wait 0.2" });
        c.AddRange(new[] { "wait 0.3", "press kb Tab", "wait 0.3", "screen", "press kb DownArrow", "wait 0.3", "press kb Return", "wait 0.3", "screen" });
        string[] screens = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(), c.ToArray()));
        Assert.Contains("ProfileName(Clone)/nameText: a\n", screens[0]);
        Assert.DoesNotContain("ProfileSelection", screens[1]);
    }

    static string Key(string k) => k == "s" ? "Return" : k == "U" ? "UpArrow" : k == "D" ? "DownArrow" : k == "L" ? "LeftArrow" : "RightArrow";

    /// <summary>Presses the key on each cell along the cursor's column, then lets any wave land.</summary>
    static IEnumerable<string> Walk(string key, string way)
    {
        for (int i = 0; i < 6; i++)
        {
            yield return "press kb " + key;
            yield return "wait 0.6";
            yield return "press kb " + way;
            yield return "wait 0.3";
        }
        yield return "wait 2";
        yield return "screen";
    }
}
