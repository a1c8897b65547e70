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
            // Rules: player 2 handicap 2, inverted board.
            "press kb O", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow",
            "press kb RightArrow", "press kb RightArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow",
            "press kb RightArrow", "press kb Escape", "screen",
            "press kb Return", "press kb Return", "wait 5", "screen",
            "key Escape", "wait 5", "screen", "press kb P", "wait 2", "screen",
            "disconnect joy1", "screen", "press kb DownArrow", "press kb Return", "wait 1", "screen"));

        Assert.Contains("Canvas/GameSetup/Player1/Panel/readyLabel/Text: READY!", screens[0]);
        Assert.Contains("Canvas/GameSetup/Player2/Panel/readyLabel/Text: READY!", screens[0]);
        Assert.Contains("Canvas/GameSetup/Player2/Panel/handicapLabel: Handicap: 2", screens[0]);
        Assert.Contains("shields left 0 right 2", screens[1]);
        // Paused: the menu shows and the round clock stands still.
        Assert.Contains("UI/PauseMenu/Title: PAUSED", screens[2]);
        Assert.Equal(RoundTime(screens[1]), RoundTime(screens[2]));
        Assert.DoesNotContain("PAUSED", screens[3]);
        Assert.True(RoundTime(screens[3]) < RoundTime(screens[2]));
        // Unplugging a player's joystick pauses the match; EXIT leaves for the main menu.
        Assert.Contains("UI/PauseMenu/Title: PAUSED", screens[4]);
        Assert.Contains("Canvas/MainMenu/Play: PLAY", screens[5]);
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
