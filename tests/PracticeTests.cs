using Xunit;

public class PracticeTests
{
    static string Board(string screen) => screen.Substring(screen.IndexOf("board:"));

    [Fact]
    public void PracticeMatchAgainstTheComputerIsPlayableUntilLeftThroughPause()
    {
        string[] screens = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(),
            "press kb Return", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb Return",
            "press kb Return", "press kb Return", "press kb Return", "press kb Return", "press kb Return", "wait 5", "screen",
            "press kb UpArrow", "press kb UpArrow", "wait 0.3", "press kb Z", "wait 0.5", "screen",
            "key Escape", "wait 1", "screen", "press kb DownArrow", "press kb Return", "wait 2", "screen"));

        Assert.Contains("board: line 6 of 12", screens[0]);
        Assert.Contains("UI/HudRight/Names/Name1: CHAMELEON", screens[0]);
        // The attack sends the player's group across the board as waves going right.
        Assert.DoesNotContain(">", Board(screens[0]));
        Assert.Contains(">", Board(screens[1]));
        Assert.Contains("UI/PauseMenu/Title: PAUSED", screens[2]);
        Assert.Contains("Canvas/MainMenu/Play: PLAY", screens[3]);
    }
}
