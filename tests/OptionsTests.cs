/*
 * Two runs share one data folder. The first changes the resolution and music volume in options and
 * backs out. The second starts a new host on the same folder and reads both values back.
 */
using Xunit;

public class OptionsTests
{
    [Fact]
    public void MusicVolumeAndResolutionKeptAcrossRestart()
    {
        string data = HostRun.NewDataFolder();
        HostRun.Play(data, "press kb DownArrow", "press kb DownArrow", "press kb Return", "press kb DownArrow", "press kb RightArrow",
            "press kb UpArrow", "press kb UpArrow", "press kb LeftArrow", "press kb LeftArrow", "press kb Escape");
        // Only the data folder links the two runs.
        string[] screens = HostRun.Screens(HostRun.Play(data, "screen", "press kb DownArrow", "press kb DownArrow", "press kb Return", "screen"));
        Assert.Contains("music: Title Theme (volume 0.80)", screens[0]);
        Assert.Contains("Resolution/resolution: 1920 x 1200", screens[1]);
        Assert.Contains("MusicVolume/musicSlider: 0.80", screens[1]);
    }
}
