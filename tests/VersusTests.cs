using Xunit;

/// <summary>
/// A match against the computer. In this game the computer takes the empty seat in PRACTICE
/// (Versus seats two humans): the keyboard player picks, the second pick and the AI level follow.
/// </summary>
public class VersusTests
{
    [Fact]
    public void MatchAgainstTheComputerFromSetupToEndScreenAndBack()
    {
        string[] screens = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(),
            "press kb Return", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb Return",
            "press kb Return", "press kb Return", "press kb Return", "screen",
            // Rules: points to win 1, hits to win 1, board width 14.
            "press kb O", "press kb LeftArrow",
            "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow",
            "press kb LeftArrow", "press kb LeftArrow", "press kb DownArrow", "press kb RightArrow", "press kb Escape",
            "press kb Return", "screen",
            "press kb Return", "wait 4", "screen", "wait 15", "screen",
            "press kb Z", "wait 4", "screen", "wait 15", "press kb V", "wait 1", "screen"));

        Assert.Contains("Canvas/GameSetup/Player2/Panel/readyLabel/Text: READY!", screens[0]);
        Assert.Contains("Canvas/GameSetup/AIDifficulty/aiLevelText: NORMAL", screens[0]);
        Assert.Contains("Canvas/StageSelect/levelNameLabel: Training", screens[1]);
        Assert.Contains("Canvas/StageSelect/Rules/Points/Value: 1", screens[1]);
        Assert.Contains("scene: PF_Gameplay", screens[2]);
        Assert.Contains("board: line 7 of 14", screens[2]);
        // One round won ends the match: the end screen with its stats, XP and a winner.
        Assert.Contains("/Round1/check: WON", screens[3]);
        Assert.Contains("WINNER!", screens[3]);
        Assert.Contains("UI/EndGameStats/GameStat2/value: 1", screens[3]);
        Assert.Contains("XP EARNED", screens[3]);
        // Rematch: the same setup again from the first round.
        Assert.Contains("board: line 7 of 14", screens[4]);
        Assert.DoesNotContain("WON", screens[4]);
        Assert.Contains("Canvas/MainMenu/Play: PLAY", screens[5]);
    }
}
