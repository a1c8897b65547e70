/*
 * Two tests start the host on a fresh data folder, type keyboard commands and check the screens
 * printed by each screen command: first the main menu and its play menu, then the how-to-play
 * character pages, a link and EXIT.
 */
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void GameStartsAtTheMainMenuWithItsMusic()
    {
        // The first screen is printed before any key, so it shows the menu the game starts at; the
        // second follows Return on PLAY.
        string[] screens = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(), "screen", "press kb Return", "screen"));

        Assert.Contains("scene: PF_MainMenu", screens[0]);
        Assert.Contains("Canvas/MainMenu/Play: PLAY", screens[0]);
        Assert.Contains("Canvas/MainMenu/Exit: EXIT", screens[0]);
        Assert.Contains("music: Title Theme", screens[0]);
        Assert.Contains("Canvas/PlayMenu/Versus/cursor: >", screens[1]);
    }

    [Fact]
    public void HowToPlayCharactersPagesBackThenLinkAndExit()
    {
        string output = HostRun.Play(HostRun.NewDataFolder(),
            "press kb DownArrow", "press kb Return", "press kb DownArrow", "press kb DownArrow", "press kb Return", "screen",
            "press kb RightArrow", "screen", "press kb Escape", "screen",
            "press kb Escape", "press kb DownArrow", "press kb DownArrow", "press kb Return", "click Patreon",
            "press kb Escape", "press kb DownArrow", "press kb Return", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("CharacterBios/Chameleon/Title: CHAMELEON", screens[0]);
        Assert.Contains("music: Title Theme", screens[0]);
        Assert.Contains("CharacterBios/Gangster/Title: GANGSTER", screens[1]);
        Assert.DoesNotContain("CHAMELEON", screens[1]);
        Assert.Contains("HowToPlayOptions/Characters/cursor: >", screens[2]);
        // This is checked on the whole output rather than on one screen, so it passes whichever
        // screen the printed line falls in.
        Assert.Contains("opened URL: https://www.patreon.com/samplestudio", output);
        // EXIT ended the host, so the last screen was never printed.
        Assert.Equal(3, screens.Length);
    }
}
