using Xunit;

/// <summary>
/// A match against the computer. In this game the computer takes the empty seat in PRACTICE
/// (Versus seats two humans): the keyboard player picks, the second pick and the AI level follow.
/// </summary>
public class PracticeTests
{
    [Fact]
    public void MatchAgainstTheComputerFromSetupToEndScreenRematchAndExit()
    {
        string[] screens = HostRun.Screens(HostRun.Play(HostRun.NewDataFolder(),
            "press kb Return", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb Return",
            "press kb Return", "press kb RightArrow", "press kb Return", "press kb Return", "screen",
            // Rules: hits to win 1, board width 14.
            "press kb O", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow",
            "press kb LeftArrow", "press kb LeftArrow", "press kb DownArrow", "press kb RightArrow", "press kb Escape",
            "press kb Return", "screen",
            "press kb Return", "wait 4", "screen", "wait 20", "screen",
            "press kb DownArrow", "press kb Return", "wait 25", "screen",
            "press kb Z", "wait 4", "screen", "wait 20", "screen",
            "press kb Return", "wait 4", "key Escape", "wait 1", "screen", "press kb DownArrow", "press kb Return", "wait 2", "screen"));

        Assert.Contains("Canvas/GameSetup/Player2/Panel/characterNameLabel: GANGSTER", screens[0]);
        Assert.Contains("Canvas/GameSetup/AIDifficulty/aiLevelText: NORMAL", screens[0]);
        // The human's pick is ready and its panel shows the ready prompts.
        Assert.Contains("Canvas/GameSetup/Player1/Panel/Instructions1: SUBMIT: START", screens[0]);
        Assert.Contains("Canvas/StageSelect/levelNameLabel: Training", screens[1]);
        Assert.Contains("Canvas/StageSelect/Rules/Points/Value: 2", screens[1]);
        Assert.Contains("scene: PF_Gameplay", screens[2]);
        Assert.Contains("board: line 7 of 14", screens[2]);
        // The idle human loses each round to the computer, which plays on in round 2; Down between
        // rounds stays on NEXT ROUND (EXIT is hidden). Two rounds end the match: stats, XP, winner.
        Assert.Contains("UI/HudRight/Round1/check: WON", screens[3]);
        Assert.Contains("UI/HudRight/Round2/check: WON", screens[4]);
        Assert.Contains("WINNER!", screens[4]);
        Assert.Contains("UI/EndGameStats/GameStat2/value: 2", screens[4]);
        Assert.Contains("XP EARNED", screens[4]);
        // Rematch: the same setup again from the first round, and the computer plays it too.
        Assert.Contains("board: line 7 of 14", screens[5]);
        Assert.DoesNotContain("WON", screens[5]);
        Assert.Contains("UI/HudRight/Round1/check: WON", screens[6]);
        Assert.Contains("UI/PauseMenu/Title: PAUSED", screens[7]);
        Assert.Contains("Canvas/MainMenu/Play: PLAY", screens[8]);
    }
}
