using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneFill;

/// <summary>
/// The two other starts: "PF_Trailer", a scene playing the trailer until a key is pressed, and
/// "PF_Convention", the menu scene with the show-floor menu in front in place of the main menu.
/// </summary>
public static class StartScenes
{
    /// <summary>GameManager, a main camera and the trailer controller with a blank placeholder clip.</summary>
    public static void Trailer()
    {
        List<GameObject> roots = new List<GameObject>();
        MainMenuScene.GameManagerObject(roots);
        GameObject camera = Root(roots, "Main Camera", false);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Add<PF_TrailerController>(Root(roots, "Trailer", false)).video = new UnityEngine.Video.VideoClip { name = "Trailer", length = 90 };
        foreach (GameObject root in roots)
            root.SetActive(true);
    }

    /// <summary>
    /// The menu scene with the convention menu (SINGLES, DOUBLES) last on the canvas. The main
    /// menu's Start sets the front end up as always; at the end of the frame that ran it, it steps aside.
    /// </summary>
    public static void Convention()
    {
        MainMenuScene.Build();
        GameObject go = UI(GameObject.Find("Canvas"), "ConventionMenu", false);
        PF_ConventionMenu menu = Add<PF_ConventionMenu>(go);
        menu.optionObjects = new[] { Label(go, "Singles", "SINGLES").gameObject, Label(go, "Doubles", "DOUBLES").gameObject };
        MainMenuScene.Cursor(menu);
        go.SetActive(true);
        int loaded = Time.frameCount;
        Action front = null;
        front = () =>
        {
            if (Time.frameCount == loaded)
                return;
            Engine.AfterFrame -= front;
            PF_MainMenu.instance.Exit();
        };
        Engine.AfterFrame += front;
    }
}
