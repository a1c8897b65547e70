/*
 * Each test starts the host at a named scene through HostRun.Start, prints it, then checks where
 * one key press leads.
 */
using Xunit;

public class StartScenesTests
{
    [Fact]
    public void TrailerPlaysUntilAKeyBringsTheMainMenu()
    {
        string[] screens = HostRun.Screens(HostRun.Start(HostRun.NewDataFolder(), "PF_Trailer", "wait 1", "screen", "press kb Space", "screen"));
        Assert.Contains("scene: PF_Trailer", screens[0]);
        // The 1.0 s position follows from the one-second wait before the first screen.
        Assert.Contains("video: Trailer (playing on Main Camera, 1.0 of 90.0 s)", screens[0]);
        Assert.Contains("MainMenu/Play: PLAY", screens[1]);
    }

    [Fact]
    public void ConventionDoublesGoesStraightToFourSeatSetup()
    {
        string[] screens = HostRun.Screens(HostRun.Start(HostRun.NewDataFolder(), "PF_Convention", "screen", "press kb DownArrow", "press kb Return", "screen"));
        Assert.Contains("ConventionMenu/Singles: SINGLES", screens[0]);
        // This confirms the convention scene replaced the main menu rather than showing both.
        Assert.DoesNotContain("MainMenu/Play", screens[0]);
        Assert.Contains("GameSetup/Player4/Panel/joinText/Text: PRESS ANY BUTTON TO JOIN", screens[1]);
    }
}
