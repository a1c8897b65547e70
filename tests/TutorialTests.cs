/*
 * Steps turns a compact script into host commands. The single test plays the whole tutorial with
 * it and compares each printed screen, in order, with a row of expected text fragments.
 */
using System.Collections.Generic;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Typed steps: R L U D move, Z attack, X swap, C hype, S submit, w(n) wait n game seconds,
    /// "screen" prints the screen.
    /// </summary>
    static IEnumerable<string> Steps(string steps)
    {
        // A step that is not screen, a w-prefixed wait or one of these letters throws
        // KeyNotFoundException, which fails the test.
        Dictionary<string, string> keys = new Dictionary<string, string>
        {
            ["R"] = "RightArrow", ["L"] = "LeftArrow", ["U"] = "UpArrow", ["D"] = "DownArrow",
            ["Z"] = "Z", ["X"] = "X", ["C"] = "C", ["S"] = "Return"
        };
        // Splitting on single spaces means a doubled space yields an empty step, which lands in
        // the key lookup and throws.
        foreach (string s in steps.Split(' '))
        {
            if (s == "screen")
                yield return s;
            else if (s.StartsWith("w"))
                yield return "wait " + s.Substring(1);
            else
            {
                // Each key press is followed by a quarter-second wait, so a run like U U U takes
                // 0.75 s on top of any w steps.
                yield return "press kb " + keys[s];
                yield return "wait 0.25";
            }
        }
    }

    [Fact]
    public void EveryLessonIsDoneAndGraduationReturnsToTheMenu()
    {
        // The lessons set the boards (movement targets, attack, swap and special colours), so these
        // moves meet each challenge; the waves come at 2, 9 and 16 s. The highlighted swap pair
        // shows in lower case.
        string script =
            "D S w0.5 S w3 screen S S w0.8 screen S " +
            "U U U R R R D D D U U U w3 screen S w0.8 screen S S " +
            "Z w2 D D L Z w2 D L Z w3 screen S w0.8 screen S S " +
            "w0.3 screen X L X R R U X U X U L L X L X w3 screen S w0.8 screen S S " +
            "R w2.5 Z w7 D D Z w7 R D Z w9 screen S w0.8 screen S S S " +
            "R X L U U U X D D D Z w3 screen S w0.8 screen S S " +
            "Z w5 screen S w0.8 screen S S S " +
            "Z w1.5 C w4 screen S w0.8 screen S w1 screen";
        // Steps is lazy; building the list runs it to the end before the host starts.
        string[] screens = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(), new List<string>(Steps(script)).ToArray()));

        // There are eighteen rows, one per screen command in the script. Six of the eight script
        // parts print two screens each, and the swapping part and the last part print a third.
        string[][] expected =
        {
            new[] { "textTitle: Welcome", "Welcome to training!" },
            new[] { "textTitle: Movement", "Move around your side" },
            new[] { "progressCounterLabel: 3/3", "GREAT!", "tipLabel: Quick moves get you to the right blocks first." },
            new[] { "textTitle: Attacking", "Stand on a group of three" },
            new[] { "progressCounterLabel: 3/3", "GREAT!", "tipLabel: Only groups of three or more blocks can attack." },
            new[] { "textTitle: Swapping", "Press Swap on a block" },
            new[] { "challengeLabel: Swap the highlighted pair of blocks.", " P  g [p] B  P  R " },
            new[] { "progressCounterLabel: 3/3", "GREAT!", "tipLabel: Line up a colour with swaps" },
            new[] { "textTitle: Wave Crashing", "Your rival's waves" },
            new[] { "progressCounterLabel: 3/3", "GREAT!", "tipLabel: Attack in the row where the danger is" },
            new[] { "textTitle: Special Attacks", "Every fighter has a special" },
            new[] { "GREAT!", "tipLabel: Keep a big group of your special colour" },
            new[] { "textTitle: Barriers", "A wave that reaches the far wall" },
            new[] { "GREAT!", "tipLabel: Keep sending waves" },
            new[] { "textTitle: Hype Meter", "Fighting fills your hype meter." },
            new[] { "GREAT!", "tipLabel: Save your hype" },
            new[] { "textTitle: Graduation", "You know the basics now." },
            new[] { "scene: PF_MainMenu", "HowToPlay: HOW TO PLAY" },
        };
        // Equal counts catch a missing screen or an extra one, either of which would shift every
        // row after it.
        Assert.Equal(expected.Length, screens.Length);
        // Fragments are matched as substrings anywhere in their screen, so their order within it
        // is not checked.
        for (int i = 0; i < expected.Length; i++)
            foreach (string text in expected[i])
                Assert.Contains(text, screens[i]);
    }
}
