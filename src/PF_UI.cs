/*
 * Drives the match HUD through one instance that Awake stores in a static field, and gameplay code
 * calls its static methods. It updates the per-team player HUDs (super meter, names, round
 * markers, popups), the pre-round countdown, the round timer, the level bar and the end-of-round
 * and end-of-game screens. Many methods only forward to PF_Playfield, PF_CameraController, PF_XPUI
 * or the HUD objects. The end flow runs in two steps. ShowEndGame shows the result and clears the
 * playfield indicators, then a realtime-delayed coroutine opens either the stats screen or the
 * next-round menu. With no human players, that coroutine instead loads the main menu or restarts
 * the demo.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using I2.Loc;
using Rewired;

public class PF_UI : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, and every static method dereferences it, so static calls made before Awake, or
	/// with no PF_UI in the scene, throw.
	/// </summary>
	public static PF_UI instance;

	public Color[] playerColors;
	public static Color[] PlayerColors{get{return instance.playerColors;}}

	/// <summary>
	/// Taken in Awake from the first HUD's fill colour, and restored whenever a character's super
	/// is not ready.
	/// </summary>
	Color superDefaultColor;
	public Color superFullColor;
	public Color superActiveColor;

    [Header("Scene References")]
    public PF_PlayerHUD[] playerHuds;
	public Text countdownTimerLabel;
	public Text messageLabel;
	public PF_EndGameMenu endGameMenu;
	public TextMeshProUGUI endGameResultLabel;

	public GameObject suddenDeathMessage;

    public GameObject[] endGameQuotes;
    public PF_PauseMenu pauseMenu;

    /// <summary>
    /// Waited with scaled time, unlike the realtime end-of-round and end-of-game delays below.
    /// </summary>
    float winQuoteDelay = 1.5f;

	public Transform cameraTransitionStart;

    public Text playAgainLabel;
	public GameObject[] superReady;
    public GameObject levelObject;
	public TextMeshProUGUI levelLabel;
    public TextMeshProUGUI levelTitle;
	public Image levelFillSprite;
	public TextMeshProUGUI roundTimeLabel;

    public RectTransform hitSweep;

    Animation hitSweepAnimation;
    public Animation countDownAnimation;
    public Animation endGameLabelAnimation;

    public GameObject attractModeUI;

    public Vector3 cameraHitShake = new Vector3(0.3f, 0.3f, 0.0f);
    public float cameraHitShakeDuration = 0.8f;

    /// <summary>
    /// Both delays are waited with WaitForSecondsRealtime, so they still elapse while
    /// Time.timeScale is zero.
    /// </summary>
    public const float END_ROUND_DELAY = 1.5f;
    public const float END_GAME_DELAY = 5f;

	void Awake()
	{
		instance = this;

		// Needs playerHuds to have at least one element.
		superDefaultColor = playerHuds[0].superMeterFill.color;

		hitSweepAnimation = hitSweep.GetComponent<Animation>();

		// This object's own Animation, used to play "UIShowWinQuote".
		anim = GetComponent<Animation>();
	}
    
	void Start()
	{
        countdownTimerLabel.gameObject.SetActive(false);
        // Cleared so that the first number UpdateCountdown writes differs from the stored text,
        // which plays the tick sound and animation.
        instance.countdownTimerLabel.text = "";
        endGameMenu.gameObject.SetActive(false);
		endGameResultLabel.gameObject.SetActive(false);
		suddenDeathMessage.SetActive(false);
        PF_XPUI.instance.gameObject.SetActive(false);
        messageLabel.gameObject.SetActive(false);
        for(int i = 0; i < endGameQuotes.Length; ++i)
        {
            endGameQuotes[i].SetActive(false);
        }
        hitSweep.gameObject.SetActive(false);
	}

    public RectTransform topBar;

    Animation anim;

	void Update()
	{
    }
    
	/// <summary>
	/// Does nothing for inactive characters. During hype, the bar shows the remaining super timer
	/// in the active colour. Otherwise the bar shows SuperMeter. The "meter full" sound plays only
	/// when the previous fill was below 1. A fill going from 0.9 to ready plays it once, and later
	/// updates at 1.0 stay silent. The HUD and superReady arrays are indexed by the character's
	/// TeamSlot.
	/// </summary>
	public static void UpdateSuperMeter(PF_Character c)
	{
		if(!c.IsActivePlayer()) return;
			
        if(c.IsHype)
        {
            instance.playerHuds[c.TeamSlot].superMeterFill.color = instance.superActiveColor;
            instance.playerHuds[c.TeamSlot].superMeterFill.fillAmount = c.SuperTimerNorm();

            // superReady is optional: an empty array skips it, and otherwise it needs an entry for
            // each team slot used.
            if(instance.superReady.Length > 0) instance.superReady[c.TeamSlot].SetActive(false);
        }
        else
        {
            float oldFill = instance.playerHuds[c.TeamSlot].superMeterFill.fillAmount;
            instance.playerHuds[c.TeamSlot].superMeterFill.fillAmount = c.SuperMeter;
            
    		if(!c.SuperReady)
    		{
    			instance.playerHuds[c.TeamSlot].superMeterFill.color = instance.superDefaultColor;
                instance.EnableHypeReady(c.TeamSlot, false);
                if(instance.superReady.Length > 0) instance.superReady[c.TeamSlot].SetActive(false);
    		}
            else
            {
                if(oldFill < 1.0f) AudioManager.PlayOneShot2D(PF_SoundBank.instance.superMeterFull);
    			instance.playerHuds[c.TeamSlot].superMeterFill.color = instance.superFullColor;
                instance.EnableHypeReady(c.TeamSlot, true);
                if(instance.superReady.Length > 0) instance.superReady[c.TeamSlot].SetActive(true);
            }
        }
	}
	
    public void EnableHypeReady(int teamSlot, bool enable = true)
    {
        playerHuds[teamSlot].SetHypeReady(enable);
    }
    
	/// <summary>
	/// Reuses the countdown label to show the translated "ROUND" text followed by the number.
	/// </summary>
	public static void UpdateRoundLabel(int roundNumber)
	{
		instance.countdownTimerLabel.gameObject.SetActive(true);
		instance.countdownTimerLabel.text = LocalizationManager.GetTranslation("ROUND") + " " + roundNumber;
	}

    /// <summary>
    /// The number shown is ceil(time) - 1. For example, time 3.2 gives 4 and shows "3", time in (1,
    /// 2] shows "1", time in (0, 1] shows the start text, and zero or below hides the label. Sound
    /// and animation fire only when the text changes, so calling this every frame gives one cue per
    /// second.
    /// </summary>
    public static void UpdateCountdown(float time)
	{
        string lastCount = instance.countdownTimerLabel.text;

        int visibleTime = Mathf.CeilToInt(time);
        if(visibleTime > 1)
        {
            instance.countdownTimerLabel.gameObject.SetActive(true);
            instance.countdownTimerLabel.text = (visibleTime - 1).ToString();

            if(instance.countdownTimerLabel.text != lastCount)
            {
                AudioManager.PlayOneShot2D(PF_SoundBank.instance.timerCountDown);
                instance.countDownAnimation.Play();
            }
        }
        else if(visibleTime == 1)
        {
            instance.countdownTimerLabel.text = LocalizationManager.GetTranslation("GENERAL_CRASH")+"!!";

            if(instance.countdownTimerLabel.text != lastCount)
            {
                Debug.Log("Play start round sound");
                AudioManager.PlayOneShot2D(PF_SoundBank.instance.roundStart);
                instance.countDownAnimation.Play();
            }
        }
        else
        {
            // Time has run out, so the label is hidden.
            instance.countdownTimerLabel.gameObject.SetActive(false);
        }
	}
	
	public static void ShowMessage(string message)
	{
		instance.messageLabel.text = message;
		instance.messageLabel.gameObject.SetActive(true);
	}

	public static void ShowSuddenDeath()
	{
		instance.suddenDeathMessage.SetActive(true);
        DOTweenAnimation[] dotAnimations = instance.suddenDeathMessage.GetComponentsInChildren<DOTweenAnimation>();
        foreach(DOTweenAnimation d in dotAnimations)
        {
            d.DORestart();
        }
	}

	/// <summary>
	/// Resets every HUD, then hides the HUDs whose slot has no player (index past Players or a null
	/// entry). Every other HUD is set up from the team at the same index, so Teams must have an
	/// entry wherever Players does. It ends by setting the level title and closing the pause menu.
	/// </summary>
	public static void Reset()
	{
		for(int i=0; i< instance.playerHuds.Length; ++i)
			instance.playerHuds[i].Reset();

		for(int i = 0; i<instance.playerHuds.Length; ++i)
        {
            if(i >= PF_GameplayManager.Players.Length || PF_GameplayManager.Players[i] == null)
            {
                instance.playerHuds[i].gameObject.SetActive(false);
            }
            else
            {
                instance.playerHuds[i].Setup(PF_GameplayManager.Teams[i].Characters);
            }
        }

        PrepareGame();
		ShowPause(false);
	}

    public static void PrepareGame()
    {
        instance.levelTitle.text = LocalizationManager.GetTranslation("GENERAL_LEVEL");
    }
	
	/// <summary>
	/// gameOver true waits END_GAME_DELAY and then opens the stats screen. gameOver false waits
	/// END_ROUND_DELAY and then opens the round menu. Hype lines and warnings are cleared only for
	/// indices 0 and 1. Menu input is enabled for all players before the delay starts.
	/// </summary>
	public static void ShowEndGame(string result, Color textColor, PF_StatsManager.StatKey[] gameStats, PF_StatsManager.StatKey[] playerStats, bool gameOver = true)
	{
		instance.endGameMenu.gameObject.SetActive(false);
        instance.endGameMenu.NewGame = false;
		
        instance.endGameResultLabel.gameObject.SetActive(true);
		instance.endGameResultLabel.text = result;
		instance.endGameResultLabel.color = textColor;
        instance.endGameLabelAnimation.Play();

        instance.playAgainLabel.text = LocalizationManager.GetTranslation("NEXT_ROUND");

        instance.endGameMenu.exitGameOption.SetActive(false);

        instance.messageLabel.gameObject.SetActive(false);
        PF_Playfield.EnableHypeLines(0, false);
        PF_Playfield.EnableHypeLines(1, false);
        EnableWarning(0, false);
        EnableWarning(1, false);
        PF_InputManager.EnableMenuInputAll();

        if(gameOver)
            instance.StartCoroutine(instance.ShowEndGameDelay(gameStats, playerStats));
        else
            instance.StartCoroutine(instance.ShowEndRoundDelay());
    }

    IEnumerator ShowEndRoundDelay()
    {
        yield return new WaitForSecondsRealtime(END_ROUND_DELAY);
        ShowEndRoundOptions();
    }

    /// <summary>
    /// With human players, it opens the end menu. Without them, it reads
    /// TransferData["AttractModeTime"], which must hold a DateTime. More than 60 seconds since that
    /// time loads the main menu, and otherwise another demo starts.
    /// </summary>
    void ShowEndRoundOptions()
    {
        if(PF_GameplayManager.instance.NumHumanPlayers > 0)
        {
            instance.endGameMenu.Enter();
        }
        else
        {
            if((DateTime.Now-(DateTime)(GameManager.TransferData["AttractModeTime"])).TotalSeconds > 60)
            {
                GameManager.LoadLevel("PF_MainMenu", false);
            }
            else
            {
                GameManager.StartDemo(false);
            }
        }
    }

    IEnumerator ShowEndGameDelay(PF_StatsManager.StatKey[] gameStats, PF_StatsManager.StatKey[] playerStats)
    {
        yield return new WaitForSecondsRealtime(END_GAME_DELAY);
        ShowEndGameOptions(gameStats, playerStats);
    }

    void ShowEndGameOptions(PF_StatsManager.StatKey[] gameStats, PF_StatsManager.StatKey[] playerStats)
    {
        // The result label is hidden before the stats panel appears, so the two never show
        // together.
        endGameResultLabel.gameObject.SetActive(false);
        PF_EndGameStatsUI.Show(gameStats, playerStats);
    }

    public static void ShowXPDisplay(int level, int xp, int totalXP)
    {
        PF_XPUI.Display(level, xp, totalXP);
    }
    
	/// <summary>
	/// Does nothing when no pause menu is assigned.
	/// </summary>
	public static void ShowPause(bool show)
	{
        if(instance.pauseMenu == null) return;

		if(show) instance.pauseMenu.Enter();
		else instance.pauseMenu.Exit();
	}
    
    public static void ShowWinQuote(string quote, GameObject character)
    {
        PF_UI.instance.StartCoroutine(PF_UI.instance.WinQuoteCoroutine(quote, character));
    }

    /// <summary>
    /// After the scaled delay, it finds the winner's team slot from the character. It shows that
    /// slot's quote and winner tape, and gives the loser tape to the other slot. This assumes
    /// exactly slots 0 and 1.
    /// </summary>
    IEnumerator WinQuoteCoroutine(string quote, GameObject character)
    {
        yield return new WaitForSeconds(winQuoteDelay);

        int teamSlot = character.GetComponent<PF_Character>().Team.TeamSlot;

        instance.endGameQuotes[teamSlot].SetActive(true);
        instance.endGameQuotes[teamSlot].GetComponentInChildren<Text>().text = quote;
        EnableWinnerTape(teamSlot);
        if(teamSlot == 0)
        {
            EnableLoserTape(1);
        }
        else
        {
            EnableLoserTape(0);
        }
        instance.anim.Play("UIShowWinQuote");
        AudioManager.PlayOneShot2D(PF_SoundBank.instance.uiSlide);
    }

    public static void ShowLevel(bool s)
	{
        instance.levelObject.SetActive(s);
	}

    /// <summary>
    /// Restarts the match inside the current scene. It hides the end UI and quotes, moves the top
    /// bar back to zero, sets the level title, then calls PF_GameplayManager.PrepareGameplay.
    /// ReloadLevel instead reloads the whole scene.
    /// </summary>
    public void ResetLevel()
    {
		endGameMenu.gameObject.SetActive(false);
        instance.endGameResultLabel.gameObject.SetActive(false);
        for(int i = 0; i < endGameQuotes.Length; ++i)
        {
            endGameQuotes[i].SetActive(false);
        }

        topBar.anchoredPosition = Vector2.zero;

        PrepareGame();
        PF_GameplayManager.PrepareGameplay();
    }

    public void ReloadLevel()
    {
		endGameMenu.gameObject.SetActive(false);
		instance.endGameResultLabel.gameObject.SetActive(false);

        GameManager.LoadLevel(PF_GameplayManager.SceneName, false);
    }
	
	/// <summary>
	/// player indexes playerHuds directly, so it must be a valid HUD slot.
	/// </summary>
	public static void RoundWon(int player)
	{
		instance.playerHuds[player].FillNextRoundMarker();
	}

	public static void ShowRoundMarkers(int number)
	{
		for(int i=0; i<instance.playerHuds.Length; ++i)
			instance.playerHuds[i].ShowRoundMarkers(number);
	}
	
	public static void UpdateLevelLabel(string level)
	{
        instance.levelLabel.text = level;
	}
	
	public static void UpdateLevelLabel(int level)
	{
        instance.levelLabel.text = level.ToString();
	}

	public static void UpdateLevelFill(float fill)
	{
		instance.levelFillSprite.fillAmount = fill;
	}

	/// <summary>
	/// A countdown rounds up, so 4.2 shows 5 and 0 appears only once time is at or below zero.
	/// Counting up rounds down. When the countdown text changes at 5 or below, the label punches,
	/// and it plays the round-start sound at 0 and the tick sound from 1 to 5. bounceScale punches
	/// only when there is no changed countdown value, for example while counting up.
	/// </summary>
	public static void UpdateTime(float time, bool countDown = true, bool bounceScale = false)
	{
		string oldTimeText = instance.roundTimeLabel.text;
		int seconds = 0;
		if(countDown) seconds = Mathf.CeilToInt(time);
		else seconds = Mathf.FloorToInt(time);
		instance.roundTimeLabel.text = seconds.ToString(); 
		if(countDown && oldTimeText != instance.roundTimeLabel.text)
		{
			if(seconds <= 5)
			{
                instance.roundTimeLabel.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 1);
				if(seconds == 0)
					AudioManager.PlayOneShot2D(PF_SoundBank.instance.roundStart);
				else
					AudioManager.PlayOneShot2D(PF_SoundBank.instance.timerCountDown);
			}
		}
		else if(bounceScale)
		{
            instance.roundTimeLabel.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 1);
		}
	}

    public static void UpdateTime(string time)
    {
        instance.roundTimeLabel.text = time;
    }

	/// <summary>
	/// Shakes the camera, then plays the hit sweep. Slot 1 gets the right sweep at normal scale,
	/// and every other slot gets the left sweep mirrored on x.
	/// </summary>
	public static void TakeHitEffect(int characterSlot)
	{
        HitShake();
        instance.hitSweep.gameObject.SetActive(true);
		if(characterSlot == 1)
		{
			instance.hitSweep.localScale = Vector3.one;
            instance.hitSweepAnimation.Play("HitSweepRight");
		}
		else
		{
            instance.hitSweep.localScale = new Vector3(-1.0f, 1, 1);
			instance.hitSweepAnimation.Play("HitSweepLeft");
		}
	}

	public static void HitShake()
    {
        PF_CameraController.instance.ShakePosition(instance.cameraHitShake, instance.cameraHitShakeDuration);
    }

	/// <summary>
	/// Switches the shown name, then binds the hype meter and refreshes the super meter for the
	/// team's newly active character.
	/// </summary>
	public static void SwitchNamesForTeam(int team, int activePlayer)
	{
		instance.playerHuds[team].playerNames.SwitchToName(activePlayer);
		instance.playerHuds[team].SetHypeMeter(PF_GameplayManager.Teams[team].Characters[activePlayer]);
		UpdateSuperMeter(PF_GameplayManager.Teams[team].Characters[activePlayer]);
	}

	public static void IntroCameraMotion()
    {
        Debug.Log("Intro Camera Motion");
        PF_CameraController.instance.MoveCameraFrom(instance.cameraTransitionStart.position, 3.0f, 0.5f);
    }

	public static void EnableWarning(int index, bool enable)
	{
        PF_Playfield.EnableWarning(index, enable);
	}

    public static void EnableWinnerTape(int index)
    {
        PF_Playfield.EnableWinnerTape(index);
    }

    public static void EnableLoserTape(int index)
    {
        PF_Playfield.EnableLoserTape(index);
    }

    public static void EnableSecondWindBanner(int index)
    {
        PF_Playfield.EnableSecondWindBanner(index);
    }

    public static void UpdateSecondWindFill(int index, float amount)
    {
        PF_Playfield.UpdateSecondWindFill(index, amount);
    }

	public static void SuddenDeath()
	{
		ShowSuddenDeath();
        AudioManager.PlayOneShot2D(PF_SoundBank.instance.suddenDeath);
        // Casts Mode to PF_GameModeStandard, so this needs that mode. It passes true unless
        // HitsToWin is exactly 1.
        PF_Playfield.SuddenDeathAnimation(((PF_GameModeStandard)PF_GameplayManager.Mode).HitsToWin != 1);
	}

    /// <summary>
    /// The AddPopup overloads forward to the popup group of the HUD at playerSlot.
    /// </summary>
    public static void AddPopup(int playerSlot, string text)
    {
        instance.playerHuds[playerSlot].popupGroup.AddPopup(text);
    }

    public static void AddPopup(int playerSlot, PF_PopupGroup.PopupEvents e)
    {
        instance.playerHuds[playerSlot].popupGroup.AddPopup(e);
    }

    public static void AddPopup(int playerSlot, PF_PopupGroup.PopupEvents e, string appendText)
    {
        instance.playerHuds[playerSlot].popupGroup.AddPopup(e, appendText);
    }

    public static void AddPopup(int playerSlot, PF_PopupGroup.PopupEvents e, int amount)
    {
        instance.playerHuds[playerSlot].popupGroup.AddPopup(e, amount);
    }
}
