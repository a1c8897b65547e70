/*
 * Checks attract mode: a fresh run left idle on the menu starts a computer demo, and a key press
 * returns to the main menu, where the cursor still moves.
 */
using Xunit;

public class AttractModeTests
{
    [Fact]
    public void IdleMenuStartsComputerDemoAndAKeyReturnsToWorkingMenu()
    {
        // Three screens: after 16 idle seconds, after Z, and after DownArrow.
        string[] s = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(),
            "wait 11", "wait 5", "screen", "press kb Z", "wait 2", "screen", "press kb DownArrow", "wait 0.5", "screen"));
        Assert.StartsWith("scene: PF_Gameplay", s[0]);
        Assert.Contains("DEMO PLAY - PRESS ANY KEY", s[0]);
        Assert.Contains("board:", s[0]);
        Assert.StartsWith("scene: PF_MainMenu", s[1]);
        Assert.Contains("Canvas/MainMenu/Play/cursor: >", s[1]);
        Assert.Contains("Canvas/MainMenu/HowToPlay/cursor: >", s[2]);
    }
}
