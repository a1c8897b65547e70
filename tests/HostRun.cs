using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Starts the host program as a player would, types the commands on its input and returns what it
/// printed. Each run is a fresh start of the game on the given data folder.
/// </summary>
public static class HostRun
{
    public static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static string Play(string dataFolder, params string[] commands)
    {
        return Start(dataFolder, null, commands);
    }

    public static string Start(string dataFolder, string startScene, params string[] commands)
    {
        string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
        var info = new ProcessStartInfo("dotnet", $"\"{host}\" \"{dataFolder}\"" + (startScene == null ? "" : " " + startScene))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        using var process = Process.Start(info);
        var output = process.StandardOutput.ReadToEndAsync();
        var errors = process.StandardError.ReadToEndAsync();
        foreach (string command in commands)
            process.StandardInput.WriteLine(command);
        process.StandardInput.Close();
        if (!process.WaitForExit(300000))
        {
            process.Kill();
            throw new TimeoutException("the host did not finish");
        }
        // A game exception is a fault even where the run goes on, as it does in Unity.
        if (errors.Result.Length > 0)
            throw new Exception("the game threw:\n" + errors.Result);
        return output.Result;
    }

    /// <summary>The screens printed by `screen`, in order.</summary>
    public static string[] Screens(string output)
    {
        return output.Split("scene: ").Skip(1).Select(s => "scene: " + s).ToArray();
    }
}
