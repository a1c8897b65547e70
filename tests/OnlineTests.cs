using Xunit;

public class OnlineTests
{
    /// <summary>
    /// PLAY / ONLINE connects through the Photon stand-in and opens game setup with the local player
    /// in slot 0 and slot 1 waiting; nobody joins, and holding Back leaves for the main menu.
    /// </summary>
    [Fact]
    public void OnlineWaitsForAnOpponentAndBacksOut()
    {
        string[] screens = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(),
            "press kb Return", "wait 0.5", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow",
            "press kb DownArrow", "press kb Return", "wait 3", "screen",
            "hold kb Escape", "wait 1.5", "release kb Escape", "wait 0.5", "screen"));
        Assert.Contains("GameSetup/Characters/Chameleon/Cursor1: P1\n", screens[0]);
        Assert.Contains("GameSetup/Player2/Panel/joinText/Text: PRESS ANY BUTTON TO JOIN\n", screens[0]);
        Assert.DoesNotContain("Cursor2", screens[0]);
        Assert.Contains("Canvas/MainMenu/Play: PLAY\n", screens[1]);
    }
}
