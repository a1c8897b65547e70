using Xunit;

public class MainMenuTests
{
    [Fact]
    public void GameStartsAtTheMainMenuWithItsMusic()
    {
        string[] screens = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(), "screen", "press kb Return", "screen"));

        Assert.Contains("scene: PF_MainMenu", screens[0]);
        Assert.Contains("Canvas/MainMenu/Play: PLAY", screens[0]);
        Assert.Contains("Canvas/MainMenu/Exit: EXIT", screens[0]);
        Assert.Contains("music: Title Theme", screens[0]);
        Assert.Contains("Canvas/PlayMenu/Versus/cursor: >", screens[1]);
    }
}
