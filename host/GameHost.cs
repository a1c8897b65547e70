using System;
using System.Globalization;
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine player's part: registers the scenes, builds the prefabs, loads the first scene and
/// runs the typed commands over the engine's frame loop. Execute returns what is to be printed.
/// </summary>
public static class GameHost
{
    static int urlsShown;

    /// <summary>Set by `quit` or when the game called Application.Quit.</summary>
    public static bool Finished { get; private set; }

    public static string Start(string dataFolder, string startScene = "PF_MainMenu")
    {
        Engine.Init(Path.GetFullPath(dataFolder));
        Finished = false;
        urlsShown = 0;
        Engine.RegisterScene("PF_MainMenu", MainMenuScene.Build);
        Engine.RegisterScene("PF_Gameplay", GameplayScene.Build);
        Prefabs.Build();
        SceneManager.LoadScene(startScene);
        // The load happens at the end of the first frame; Start runs in the second.
        Engine.RunFrames(2);
        return Report("");
    }

    public static string Execute(string command)
    {
        string[] w = command.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || Finished)
            return "";
        string output = "";
        try
        {
            switch (w[0].ToLowerInvariant())
            {
                case "connect": output = HostInput.ConnectJoystick() + "\n"; break;
                case "disconnect": HostInput.DisconnectJoystick(w[1]); break;
                case "press": HostInput.Press(w[1], w[2]); Engine.Frame(); break;
                case "hold": HostInput.Hold(w[1], w[2]); break;
                case "release": HostInput.Release(w[1], w[2]); break;
                case "axis": HostInput.SetAxis(w[1], w[2], Number(w[3])); break;
                case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
                case "wait": Engine.RunSeconds(Number(w[1])); return Report("");
                case "screen": return Report(GameScreen.Render());
                case "quit": Finished = true; return "";
                default: return "unknown command: " + command.Trim() + "\n";
            }
            // One frame, so the input is seen (a press also gets the frame it is let go in).
            Engine.Frame();
        }
        catch (Exception e)
        {
            output += "error: " + e.Message + "\n";
        }
        return Report(output);
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>Adds the URLs opened since the last report, and ends on a quit request.</summary>
    static string Report(string output)
    {
        while (urlsShown < Engine.OpenedURLs.Count)
            output += "opened URL: " + Engine.OpenedURLs[urlsShown++] + "\n";
        if (Engine.QuitRequested)
            Finished = true;
        return output;
    }
}
