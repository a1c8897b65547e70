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
        // The convention start builds the menu scene with its own front menu, each time it loads.
        bool convention = startScene == "PF_Convention";
        Engine.RegisterScene("PF_MainMenu", convention ? StartScenes.Convention : MainMenuScene.Build);
        Engine.RegisterScene("PF_Gameplay", GameplayScene.Build);
        Engine.RegisterScene("PF_Trailer", StartScenes.Trailer);
        Prefabs.Build();
        SceneManager.LoadScene(convention ? "PF_MainMenu" : startScene);
        // The load happens at the end of the first frame; Start runs in the second.
        Engine.RunFrames(2);
        return Report("");
    }

    public static string Execute(string command)
    {
        string[] words = command.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || Finished)
            return "";
        string output = "";
        try
        {
            switch (words[0].ToLowerInvariant())
            {
                case "connect": output = HostInput.ConnectJoystick() + "\n"; break;
                case "disconnect": HostInput.DisconnectJoystick(words[1]); break;
                case "press": HostInput.Press(words[1], words[2]); Engine.Frame(); break;
                case "hold": HostInput.Hold(words[1], words[2]); break;
                case "release": HostInput.Release(words[1], words[2]); break;
                case "axis": HostInput.SetAxis(words[1], words[2], Number(words[3])); break;
                case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
                case "wait": Engine.RunSeconds(Number(words[1])); return Report("");
                case "screen": return Report(GameScreen.Render());
                case "click": Click(words[1]); break;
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

    /// <summary>A pointer enters and clicks the active object of that name: its EventTrigger entries and Button.onClick run.</summary>
    static void Click(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
            throw new ArgumentException("no active object " + name);
        UnityEngine.EventSystems.PointerEventData data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        foreach (UnityEngine.EventSystems.EventTrigger t in go.GetComponents<UnityEngine.EventSystems.EventTrigger>())
        {
            t.OnPointerEnter(data);
            t.OnPointerDown(data);
            t.OnPointerUp(data);
            t.OnPointerClick(data);
        }
        foreach (UnityEngine.UI.Button b in go.GetComponents<UnityEngine.UI.Button>())
            b.OnPointerClick(data);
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
