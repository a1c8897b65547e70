using System.Collections.Generic;
using Rewired;
using UnityEngine;

/// <summary>
/// Fires when one of its players holds actionName for delayTime seconds: message is sent to
/// target. Timer counts down from delayTime while the action is held and starts over on release;
/// the button fires once per hold. Until a player is added or removed it listens to all players.
/// </summary>
public class HoldButton : MonoBehaviour
{
    public float delayTime = 1f;
    public string actionName = "Back";
    public GameObject target;
    public string message;

    public float Timer { get; set; }

    private List<Player> players;
    private bool fired;

    private void Awake()
    {
        Timer = delayTime;
    }

    private void Update()
    {
        if (players == null)
        {
            EnableAllPlayers();
        }

        bool held = false;
        foreach (Player p in players)
        {
            held |= p.GetButton(actionName);
        }

        if (!held)
        {
            Timer = delayTime;
            fired = false;
            return;
        }

        if (fired)
        {
            return;
        }

        // Unscaled, so the hold works while the game is paused.
        Timer -= Time.unscaledDeltaTime;
        if (Timer <= 0)
        {
            fired = true;
            Timer = delayTime;
            target.SendMessage(message);
        }
    }

    /// <summary>
    /// A player already listened to is not added twice.
    /// </summary>
    public void AddPlayer(Player p)
    {
        if (players == null)
        {
            players = new List<Player>();
        }

        if (!players.Contains(p))
        {
            players.Add(p);
        }
    }

    public void RemovePlayer(Player p)
    {
        if (players == null)
        {
            EnableAllPlayers();
        }

        players.Remove(p);
    }

    public void EnableAllPlayers()
    {
        players = new List<Player>(ReInput.players.GetPlayers(false));
    }
}
