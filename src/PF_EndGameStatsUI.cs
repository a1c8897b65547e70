/*
 * Singleton end-of-game screen. Show activates it, sets up one column per gameplay player plus the
 * header stats, hides unused columns and re-enables all input. Each column's answer calls
 * PlayerSelectedOption. Once every human has answered, a single back-out sends everyone to the
 * main menu, and otherwise the level reloads for a rematch. The transition flag keeps either
 * action from starting twice.
 */
using UnityEngine;

public class PF_EndGameStatsUI : MonoBehaviour
{
    public PF_EndGamePlayerStatsUI[] playerStats;

    public static PF_EndGameStatsUI instance;

    public PF_StatElement[] headerStats;

    public enum PlayerStatus
    {
        WAITING,
        PLAY_AGAIN,
        BACK_OUT
    }

    bool transition;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The screen hides itself in Start, after Awake has set instance, and stays hidden until
        // Show.
        gameObject.SetActive(false);
    }

    public static void Show(PF_StatsManager.StatKey[] gameKeys, PF_StatsManager.StatKey[] playerKeys)
    {
        instance.gameObject.SetActive(true);
        instance.Setup(gameKeys, playerKeys);

        for (int i = 0; i < instance.playerStats.Length; i++)
        {
            if (i < PF_GameplayManager.Players.Length && PF_GameplayManager.Players[i] != null)
            {
                instance.playerStats[i].Show();
            }
            else
            {
                instance.playerStats[i].gameObject.SetActive(false);
            }
        }

        PF_InputManager.EnableAllInputAll();
        // Clearing the flag lets this showing start its own rematch or exit.
        instance.transition = false;
    }

    public void Setup(PF_StatsManager.StatKey[] gameKeys, PF_StatsManager.StatKey[] playerKeys)
    {
        if (playerKeys != null)
        {
            // Slots beyond the player count stay empty; Show hides them.
            for (int i = 0; i < playerStats.Length && i < PF_GameplayManager.Players.Length; i++)
            {
                playerStats[i].Setup(PF_GameplayManager.Players[i], PF_StatsManager.CurrentRound.playerStats[i], playerKeys);
                playerStats[i].OptionCallback += PlayerSelectedOption;
            }
        }

        if (gameKeys != null)
        {
            // Header slots beyond the number of game keys are hidden.
            for (int i = 0; i < headerStats.Length; i++)
            {
                if (i < gameKeys.Length)
                {
                    headerStats[i].Setup(gameKeys[i], -1);
                }
                else
                {
                    headerStats[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// This starts as PLAY_AGAIN and is only ever set to BACK_OUT; for example, with three humans,
    /// two rematches and one back-out leads to a back-out.
    /// </summary>
    PlayerStatus responseStatus = PlayerStatus.PLAY_AGAIN;
    private void PlayerSelectedOption()
    {
        bool allResponded = true;

        for (int i = 0; i < playerStats.Length && i < PF_GameplayManager.Players.Length; i++)
        {
            // AI columns are skipped, so only human answers are waited for; with no humans, the
            // first callback counts as all responded.
            if (playerStats[i].MyPlayer.IsHuman)
            {
                if (playerStats[i].Status ==  PlayerStatus.WAITING)
                {
                    allResponded = false;
                }
                else if(playerStats[i].Status == PlayerStatus.BACK_OUT)
                {
                    responseStatus = PlayerStatus.BACK_OUT;
                }
            }
        }

        if (allResponded)
        {
            if(responseStatus == PlayerStatus.PLAY_AGAIN)
            {
                DoRematch();
            }
            else if(responseStatus == PlayerStatus.BACK_OUT)
            {
                DoBackOut();
            }
        }
    }

    private void DoRematch()
    {
        // Repeated callbacks after everyone has answered return here without loading again.
        if (transition) return;
        transition = true;

        PF_UI.instance.ReloadLevel();
    }

    private void DoBackOut()
    {
        if (transition) return;
        transition = true;

        GameManager.LoadLevel("PF_MainMenu", false);
    }

    public void EnableInput(bool b)
    {
        foreach(PF_EndGamePlayerStatsUI ui in playerStats)
        {
            // This toggles each column's Update, which is where its input is read.
            ui.enabled = b;
        }
    }
}
