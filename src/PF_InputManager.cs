/*
 * Static helpers around Rewired players. They switch each player's Default and Menu map categories
 * between gameplay, menu and combined modes, reset controller ownership, and run rumble tweens.
 * Gameplay and menu modes are exclusive: one category is on and the other off.
 */
using UnityEngine;
using Rewired;
using DG.Tweening;

public class PF_InputManager : MonoBehaviour
{
    public static PF_InputManager instance;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    public static void ResetControllers()
    {
        ReInput.controllers.AutoAssignJoysticks();
        // Only the first four players are touched; after joysticks are auto-assigned, keyboard and
        // mouse go to player 0 alone.
        for(int i = 0; i < 4; i++)
        {
            ReInput.players.GetPlayer(i).controllers.hasKeyboard = (i == 0);

            ReInput.players.GetPlayer(i).controllers.hasMouse = (i == 0);
        }
    }

    public static void EnableMenuInputAll()
    {
        foreach (Player p in ReInput.players.Players)
        {
            EnableMenuInput(p);
        }
    }

    public static void EnableMenuInput(Player p)
    {
        p.controllers.maps.SetMapsEnabled(false, "Default");
        p.controllers.maps.SetMapsEnabled(true, "Menu");
    }

    public static void EnableGameplayInputAll()
    {
        foreach (Player p in ReInput.players.Players)
        {
            EnableGameplayInput(p);
        }
    }

    public static void EnableGameplayInput(Player p)
    {
        p.controllers.maps.SetMapsEnabled(true, "Default");
        p.controllers.maps.SetMapsEnabled(false, "Menu");
    }

    public static void EnableAllInputAll()
    {
        foreach (Player p in ReInput.players.Players)
        {
            EnableAllInput(p);
        }
    }

    public static void EnableAllInput(Player p)
    {
        p.controllers.maps.SetMapsEnabled(true, "Default");
        p.controllers.maps.SetMapsEnabled(true, "Menu");
    }

    public static void VibeTween(Player p, float startingVibe, float endVibe, float duration)
    {
        // Vibration is on unless the saved preference is below 1, and the preference defaults to 1
        // when it has never been set.
        if (p == null || PlayerPrefs.GetInt("Vibration", 1) < 1)
        {
            return;
        }

        // Tweens are tagged with the player as their id, so this cancels that player's earlier
        // rumble before a new one starts.
        DOTween.Kill(p);

        Joystick j = p.controllers.GetLastActiveController(ControllerType.Joystick) as Joystick;

        if (j != null)
        {
            // set initial vibe
            for (int i = 0; i < j.vibrationMotorCount; i++)
            {
                j.SetVibration(i, startingVibe, 0.1f);
            }

            // The tween reads motor 0 as the current strength and writes every motor on each step.
            // Each write lasts 0.1 s, so rumble stops shortly after the tween ends, for example 0
            // to 0.3 over 0.5 s.
            DOTween.To(()=> j.GetVibration(0), x=> SetVibration(j, x, .1f), endVibe, duration).SetId(p);
        }
    }

    public static void SetVibration(Joystick j, float strength, float duration)
    {
        for (int i = 0; i < j.vibrationMotorCount; i++)
        {
            j.SetVibration(i, strength, duration);
        }
    }
}
