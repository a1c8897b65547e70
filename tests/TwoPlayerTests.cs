using System.Text.RegularExpressions;
using Xunit;

public class TwoPlayerTests
{
    static int RoundTime(string screen) => int.Parse(Regex.Match(screen, @"UI/roundTimeLabel: (\d+)").Groups[1].Value);

    [Fact]
    public void KeyboardAndJoystickMatchPausesResumesAndExits()
    {
        string[] screens = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(),
            "connect joy", "press kb Return", "press kb Return", "press joy1 A", "press kb Return", "press joy1 A",
            // Rules: 60 s rounds, player 2 handicap 2, inverted board.
            "press kb O", "press kb DownArrow", "press kb LeftArrow", "press kb LeftArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow",
            "press kb RightArrow", "press kb RightArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow",
            "press kb RightArrow", "press kb Escape", "screen",
            "press kb Return", "press kb Return", "wait 5", "screen",
            // While paused, a pad just given to player 1 is unplugged; the match still resumes.
            "key Escape", "wait 5", "connect joy", "disconnect joy2", "screen", "press kb P", "wait 2", "screen",
            "disconnect joy1", "screen", "connect joy", "press kb P",
            // Time runs out on a level line; in sudden death player 1 attacks along player 2's row.
            "wait 60", "press kb UpArrow", "wait 0.3", "press kb UpArrow", "wait 0.3", "press kb UpArrow", "wait 0.3", "press kb Z", "wait 3", "screen",
            "wait 5", "press kb Return", "wait 5", "key Escape", "wait 1", "press kb DownArrow", "press kb Return", "wait 1", "screen",
            "disconnect joy3", "wait 1", "screen"));

        Assert.Contains("Canvas/GameSetup/Player1/Panel/readyLabel/Text: READY!", screens[0]);
        Assert.Contains("Canvas/GameSetup/Player2/Panel/readyLabel/Text: READY!", screens[0]);
        Assert.Contains("Canvas/GameSetup/Player2/Panel/handicapLabel: Handicap: 2", screens[0]);
        Assert.Contains("shields left 0 right 2", screens[1]);
        // Paused: the menu shows and the round clock stands still.
        Assert.Contains("UI/PauseMenu/Title: PAUSED", screens[2]);
        Assert.Equal(RoundTime(screens[1]), RoundTime(screens[2]));
        Assert.DoesNotContain("PAUSED", screens[3]);
        Assert.True(RoundTime(screens[3]) < RoundTime(screens[2]));
        // Unplugging a player's joystick pauses the match.
        Assert.Contains("UI/PauseMenu/Title: PAUSED", screens[4]);
        // Player 2's shield takes the sudden death hit, so the line stays level, and player 1 wins.
        Assert.Contains("shields left 0 right 1", screens[5]);
        Assert.Contains("UI/HudLeft/Round1/check: WON", screens[5]);
        Assert.DoesNotContain("UI/HudRight/Round1/check: WON", screens[5]);
        // EXIT leaves for the main menu, where unplugging a pad pauses nothing.
        Assert.Contains("Canvas/MainMenu/Play: PLAY", screens[6]);
        Assert.Contains("music: Title Theme", screens[7]);
        Assert.DoesNotContain("paused", screens[7]);
    }

    /// <summary>
    /// The joystick starts Versus (player 1), the keyboard joins as player 2 and picks GANGSTER by a
    /// pointer click on its tile: player 2 is ready with it, player 1 still picks, and both start.
    /// </summary>
    [Fact]
    public void KeyboardOnSecondSeatPicksATileByPointer()
    {
        string[] screens = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(),
            "connect joy", "press kb Return", "wait 0.3", "press kb Escape", "wait 0.3", "press joy1 A", "wait 0.3", "press joy1 A", "wait 0.5",
            "press kb Return", "wait 0.3", "click Gangster", "wait 0.3", "screen", "press joy1 A", "wait 0.3", "press kb Return", "wait 0.5", "screen"));

        Assert.Contains("Canvas/GameSetup/Player2/Panel/characterNameLabel: GANGSTER", screens[0]);
        Assert.Contains("Canvas/GameSetup/Player2/Panel/readyLabel/Text: READY!", screens[0]);
        Assert.DoesNotContain("Canvas/GameSetup/Player1/Panel/readyLabel", screens[0]);
        Assert.Contains("Canvas/StageSelect/", screens[1]);
    }
}
