/*
 * One player's column on the end-of-game screen. Setup fills a scrolling list with stat rows in
 * the given key order and picks which Rewired player drives the column. Each frame the vertical
 * axis scrolls the list, and Attack or CancelSwap records a rematch or a back-out. Either choice
 * hides the stats, shows a punched response text, sets Status and then calls OptionCallback, which
 * the parent uses to tally the answers. A non-human column is driven by Rewired player 0.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;
using TMPro;

public class PF_EndGamePlayerStatsUI : MonoBehaviour
{
    #region Public Members
    public GameObject statPrefab;
    private PF_Character myPlayer;

    Player rewiredPlayer;

    public GameObject inputPanel;
    public GameObject responsePanel;

    public Transform statsParent;

    public string menuAxis = "Vertical";

    public ScrollRect scroll;

    public TextMeshProUGUI responseText;

    public ControllerInputDisplay[] inputDisplays;
    #endregion

    private PF_EndGameStatsUI.PlayerStatus status;
    #region Properties
    public PF_Character MyPlayer
    {
        get { return myPlayer; }
    }
    public PF_EndGameStatsUI.PlayerStatus Status
    {
        get { return status; }
    }

    private const float SCROLL_SPEED = 300;
    private const string HORIZONTAL_AXIS = "Horizontal";
    private const string HORIZONTAL_DPAD = "HorizontalDPad";
    private const string VERTICAL_AXIS = "Vertical";
    private const string VERTICAL_DPAD = "VerticalDPad";
    #endregion

    public delegate void OptionSelectedDelegate();
    public OptionSelectedDelegate OptionCallback;

    /// <summary>
    /// Stays -1 until Setup runs.
    /// </summary>
    private int controllerNumber = -1;

    private void Update()
    {
        ReceiveInput();
    }

    public void Show()
    {
        responsePanel.SetActive(false);
    }

    public void Setup(PF_Character player, PF_PlayerStats stats, PF_StatsManager.StatKey[] order)
    {
        myPlayer = player;
        if (player.IsHuman)
        {
            controllerNumber = player.ControllerNumber;
            rewiredPlayer = ReInput.players.GetPlayer(myPlayer.PlayerSlot);
        }
        else
        {
            // For an AI column, the controller number comes from gameplay player 0 and input from
            // Rewired player 0.
            controllerNumber = PF_GameplayManager.Players[0].ControllerNumber;
            rewiredPlayer = ReInput.players.GetPlayer(0);
        }
        
        for (int i = 0; i < order.Length; i++)
        {

            // A character may swap a key for its own variant before the row is built.
            PF_StatsManager.StatKey key = myPlayer.GetStatKeyOverride(order[i]);
            GameObject s = Instantiate(statPrefab);
            PF_StatElement element = s.GetComponent<PF_StatElement>();

            System.Type type = PF_StatsManager.instance.GetStatType(key);
            string name = PF_StatsManager.instance.DisplayNames[key];

            // When a localization term "STAT_" plus the key exists, it replaces the stat's display
            // name.
            if(LocalizationManager.GetTermData("STAT_"+key) != null)
            {
                name = LocalizationManager.GetTranslation("STAT_" + key);
            }
            // Rows for int stats get a plain value, and float rows are also told whether they hold
            // a time; a stat of any other type gets a row that is never set up.
            if (type == typeof(int))
            {
                element.Setup(name, PF_StatsManager.GetStat<int>(key, myPlayer.TeamSlot));
            }
            else if(type == typeof(float))
            {
                element.Setup(name, PF_StatsManager.GetStat<float>(key, myPlayer.TeamSlot),
                    PF_StatsManager.instance.IsTimeValue(key));
            }
            s.transform.SetParent(statsParent);
            // SetParent keeps the world scale by default, so the local scale is reset to one under
            // the layout.
            s.transform.localScale = Vector3.one;
        }

        inputPanel.SetActive(true);
        for(int i = 0; i< inputDisplays.Length; i++)
        {
            if (player.IsHuman)
            {
                // The loop breaks after the first controller, so only that one is shown, and a
                // player with none leaves the display unchanged.
                foreach (Controller c in ReInput.players.GetPlayer(player.PlayerSlot).controllers.Controllers)
                {
                    inputDisplays[i].SetCurrentController(c.type, c.name);
                    break;
                }
            }
            else
            {
                inputDisplays[i].SetCurrentController(ControllerType.Joystick, "");
            }
        }
    }

    void ReceiveInput()
    {
        // While the XP screen blocks input, it takes this frame's input and the column does
        // nothing.
        if (PF_XPUI.instance.BlockingInput())
        {
            PF_XPUI.instance.ReceiveInput();
            return;
        }
        float vAxis = rewiredPlayer.GetAxis(VERTICAL_AXIS);
        // Axis values within ±0.2 are ignored; a negative axis moves the content up at 300 units
        // per second.
        if (vAxis < -0.2f)
        {
            scroll.content.localPosition += Vector3.up * SCROLL_SPEED * Time.deltaTime;
        }
        else if (vAxis > 0.2f)
        {
            scroll.content.localPosition += Vector3.down * SCROLL_SPEED * Time.deltaTime;
        }

        if (rewiredPlayer.GetButtonDown("Attack"))
        {
            PlayAgainPressed();
        }
        if (rewiredPlayer.GetButtonDown("CancelSwap"))
        {
            BackOutPressed();
        }
    }

    public void PlayAgainPressed()
    {
        statsParent.gameObject.SetActive(false);
        responsePanel.SetActive(true);
        responseText.text = LocalizationManager.GetTranslation("REMATCH") + "!";
        iTween.PunchScale(responseText.gameObject, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 0.5f));
        // Status is set before the callback, so the parent's tally sees the new answer; a later
        // press can overwrite it.
        status = PF_EndGameStatsUI.PlayerStatus.PLAY_AGAIN;
        OptionCallback();
        AudioManager.PlayOneShot2D(PF_SoundBank.instance.optionConfirmed, true);
    }

    public void BackOutPressed()
    {
        statsParent.gameObject.SetActive(false);
        responsePanel.SetActive(true);
        responseText.text = LocalizationManager.GetTranslation("IM_OUT") + "!";
        iTween.PunchScale(responseText.gameObject, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 0.5f));
        status = PF_EndGameStatsUI.PlayerStatus.BACK_OUT;
        OptionCallback();
        AudioManager.PlayOneShot2D(PF_SoundBank.instance.invalidSelection, true);
    }
}
