/*
 * Runs the match-options menu. Horizontal input on the selected row steps that setting up or down,
 * Submit on the RESET row restores the defaults, and leaving the menu writes the choices into
 * GameManager. Every setting lives in optionValues, indexed by MenuOptions, and each row has a
 * matching change handler and PF_GameOptionsIndicator slot. Settings limit one another: board
 * width caps hits to win, hits to win sets the minimum board width and caps both handicaps, and
 * starting and max speed bound each other. After each change the mode-name text is rebuilt from
 * the current values.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using I2.Loc;
using Rewired;

public class PF_GameModeOptionsUI : MenuBase
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static PF_GameModeOptionsUI instance;

    /// <summary>
    /// Indexed by curSelection in Enter and ChangeSelected, so it needs an entry for every row,
    /// RESET included.
    /// </summary>
    [TextArea]
    public string[] optionDescriptions;

    private int[] gameSettings = new int[9]
    {
        2, // points to win
        120, // time limit
        0, // starting speed
        10, // maxSpeed
        0, // player 1 handicap
        0, // player 2 handicap
        3, // hits to win
        12, // board width
        6, // board height
    };

    /// <summary>
    /// Upper bound for points to win; the lower bound is 1 in PointsChange and Reset.
    /// </summary>
    private int maxPointsToWin = 5;


    /// <summary>
    /// Entry order is the index into optionValues, defaultSettings, optionValueDisplay and
    /// OptionChange. INVERT and RESET lie past the nine-entry value arrays; INVERT still has a
    /// display slot and a change handler, while RESET has only a description.
    /// </summary>
    public enum MenuOptions
    {
        POINTS_TO_WIN,
        TIME,
        STARTING_SPEED,
        MAX_SPEED,
        PLAYER_1_HANDICAP,
        PLAYER_2_HANDICAP,
        HITS_TO_WIN,
        BOARD_WIDTH,
        BOARD_HEIGHT,
        INVERT,
        RESET,
    }

    /// <summary>
    /// Time choices in seconds. TIME holds an index into this table, and -1 is shown and passed on
    /// as no limit (ENDLESS).
    /// </summary>
    private int[] timeOptions = new int[7] { 60, 90, 120, 180, 240, 300, -1 };
    /// <summary>
    /// Board widths offered. BOARD_WIDTH holds an index into this table, so the default 1 means 12.
    /// </summary>
    private int[] boardWidthValues = new int[3] { 10, 12, 14 };

    private const int BOARD_WIDTH_MAX = 14;
    private const int BOARD_WIDTH_MIN = 10;
    private const int BOARD_HEIGHT_MAX = 8;
    private const int BOARD_HEIGHT_MIN = 5;

    /// <summary>
    /// Smallest width the current hits to win allows, set by UpdateBoardWidthLimit; OptionChanged
    /// turns it into the first table index that reaches it.
    /// </summary>
    private int currentBoardWidthMin;

    /// <summary>
    /// Counts down each frame in Update; a held stick changes a value only when this is at or below
    /// zero.
    /// </summary>
    private float optionChangeTimer;
    /// <summary>
    /// Defaults in optionValues form: TIME 2 is 120 s and BOARD_WIDTH 1 is 12, while the others are
    /// plain values. Enter overwrites BOARD_HEIGHT for the selected mode.
    /// </summary>
    private int[] defaultSettings = new int[9] { 2, 2, 0, 10, 0, 0, 3, 1, 6 };
    /// <summary>
    /// Live settings, edited in place by the properties and change handlers and overwritten from
    /// defaultSettings by Reset.
    /// </summary>
    private int[] optionValues = new int[9] { 2, 2, 0, 10, 0, 0, 3, 1, 6 };

    /// <summary>
    /// Top of the max-speed range; GetSpeedDescription calls any max of 20 or more Hyperspeed.
    /// </summary>
    public int absoluteMaxSpeed = 20;

    public delegate void OptionChangeDelegate(float axisValue);
    /// <summary>
    /// Filled in Start in MenuOptions order, so curSelection picks the handler; RESET has none.
    /// </summary>
    private OptionChangeDelegate[] OptionChange;
    /// <summary>
    /// Seconds between repeated changes while the stick is held.
    /// </summary>
    private float optionChangeDelay = 0.5f;

    [Header("Scene References")]
    public PF_GameOptionsIndicator[] optionValueDisplay;
    public TextMeshProUGUI modeNameText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI[] handicapLabels;

    /// <summary>
    /// False until the first Enter runs Reset, so later visits keep the player's choices.
    /// </summary>
    private bool initialSetup;

    public MenuBase ReturnMenu
    {
        get => returnMenu;
        set => returnMenu = value;
    }

    /// <summary>
    /// Each property below reads and writes its optionValues slot; TimeLimit and BoardWidth hand
    /// back table indices, not seconds or widths.
    /// </summary>
    public int PointsToWin
    {
        get => optionValues[(int)MenuOptions.POINTS_TO_WIN];
        set => optionValues[(int)MenuOptions.POINTS_TO_WIN] = value;
    }

    public int TimeLimit
    {
        get => optionValues[(int)MenuOptions.TIME];
        set => optionValues[(int)MenuOptions.TIME] = value;
    }

    public int StartingSpeed
    {
        get => optionValues[(int)MenuOptions.STARTING_SPEED];
        set => optionValues[(int)MenuOptions.STARTING_SPEED] = value;
    }

    public int MaxSpeed
    {
        get => optionValues[(int)MenuOptions.MAX_SPEED];
        set => optionValues[(int)MenuOptions.MAX_SPEED] = value;
    }

    public int Player1Handicap
    {
        get => optionValues[(int)MenuOptions.PLAYER_1_HANDICAP];
        set => optionValues[(int)MenuOptions.PLAYER_1_HANDICAP] = value;
    }

    public int Player2Handicap
    {
        get => optionValues[(int)MenuOptions.PLAYER_2_HANDICAP];
        set => optionValues[(int)MenuOptions.PLAYER_2_HANDICAP] = value;
    }

    public int HitsToWin
    {
        get => optionValues[(int)MenuOptions.HITS_TO_WIN];
        set => optionValues[(int)MenuOptions.HITS_TO_WIN] = value;
    }

    public int BoardWidth
    {
        get => optionValues[(int)MenuOptions.BOARD_WIDTH];
        set => optionValues[(int)MenuOptions.BOARD_WIDTH] = value;
    }

    public int BoardHeight
    {
        get => optionValues[(int)MenuOptions.BOARD_HEIGHT];
        set => optionValues[(int)MenuOptions.BOARD_HEIGHT] = value;
    }

    /// <summary>
    /// Highest hits to win the current board width allows, set in UpdateHitsToWinLimit.
    /// </summary>
    private int currentMaxHits;
    private bool inverted;

    private MenuBase returnMenu;

    private void Awake()
    {
        instance = this;
        base.Awake();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Order must follow MenuOptions, because ReceiveInput, ShiftLeft and ShiftRight call
        // OptionChange[curSelection].
        OptionChange = new OptionChangeDelegate[]
        {
            PointsChange,
            TimeLimitChange,
            StartSpeedChange,
            MaxSpeedChange,
            Player1HandicapChange,
            Player2HandicapChange,
            HitsToWinChange,
            BoardWidthChange,
            BoardHeightChange,
            InvertChange,
        };
    }

    public void Update()
    {
        base.Update();

        // Drives the repeat delay that ReceiveInput checks.
        optionChangeTimer -= Time.deltaTime;
    }

    /// <summary>
    /// On each entry this sets the per-mode height default, fills in missing sounds, labels the
    /// handicap rows and, on the first entry only, loads the defaults. The height default reaches
    /// optionValues only through Reset, so after the first visit a mode change takes effect only on
    /// RESET.
    /// </summary>
    public override void Enter()
    {
        base.Enter();

        // Set default values for each game mode
        defaultSettings[(int)MenuOptions.BOARD_HEIGHT] = GameManager.SelectedMode == "Doubles" ? 7 : 6;

        // Falls back to the shared sound bank when no sound is set on the menu.
        if (moveCursorSound == null)
        {
            moveCursorSound = PF_SoundBank.MenuCycle;
        }
        if (chooseSelectionSound == null)
        {
            chooseSelectionSound = PF_SoundBank.OptionConfirmed;
        }

        for (int i = 0; i < handicapLabels.Length; ++i)
        {
            // The translated format takes the player number, 1 for the first label.
            handicapLabels[i].text = string.Format(LocalizationManager.GetTranslation("UI_PLAYER_HANDICAP"), i + 1);
        }

        // Recomputes the hits cap from the current width before anything is shown.
        UpdateHitsToWinLimit();

       
        if (descriptionText != null)
        {
            descriptionText.text = optionDescriptions[curSelection];
        }
    

        // Defaults are loaded once; later entries leave optionValues as the player left them.
        if (!initialSetup)
        {
            Reset();
            initialSetup = true;
        }

        UpdateModeName();
    }

    public override void ReceiveInput()
    {
        base.ReceiveInput();

        // Holds the axis of the first player pushing the stick, or of the last player polled if no
        // one is.
        float activeAxis = 0;

        // Polling stops at the first player with a nonzero axis, so players after that one aren't
        // checked for Submit or Back in that frame.
        foreach (Player player in players)
        {
            float axis = player.GetAxis("Horizontal");
            activeAxis = axis;

            if (player.GetButtonDown("Submit"))
            {
                OptionSelected();
            }

            if (player.GetButtonDown("Back"))
            {
                ExitPressed();
            }

            if (axis != 0)
            {
                break;
            }
        }

        // Below 0.2 counts as released. While the stick is held, a change fires and then repeats
        // every optionChangeDelay seconds; on release the timer is zeroed so the next push acts at
        // once.
        if (Mathf.Abs(activeAxis) > 0.2f)
        {
            // The length check skips the RESET row, which has no handler.
            if (optionChangeTimer <= 0 && curSelection < OptionChange.Length)
            {
                OptionChange[curSelection].Invoke(activeAxis);
                optionChangeTimer = optionChangeDelay;
            }
        }
        else
        {
            optionChangeTimer = 0;
        }

    }

    public void ShiftRight()
    {
        OptionChange[curSelection].Invoke(1);
    }

    public void ShiftLeft()
    {
        OptionChange[curSelection].Invoke(-1);
    }

    public override void ChangeSelected(int s)
    {
        // Picking the row that is already selected does nothing and plays no sound.
        if (curSelection == s)
            return;

        curSelection = s;

        // The cursor moves only when the index falls inside optionObjects.
        if (cursor && optionObjects.Length > 0 && curSelection < optionObjects.Length && curSelection >= 0)
        {
            cursor.transform.localPosition = optionObjects[curSelection].transform.localPosition;
        }

        if (descriptionText != null)
        {
            descriptionText.text = optionDescriptions[curSelection];
        }

        AudioManager.PlayOneShot2D(moveCursorSound, ignoreError: true);
    }

    public override void OptionSelected(int option = -1)
    {
        // Only RESET reacts to Submit; the other rows change through horizontal input.
        if (curSelection == (int)MenuOptions.RESET)
        {
            Reset();
        }
    }


    /// <summary>
    /// Steps one setting by one in the direction of the axis, within min and max. It plays the
    /// confirm sound on a change or the invalid sound at a bound, then refreshes the value text,
    /// the arrows (left while above min, right while below max) and the mode name.
    /// </summary>
    private void OptionChanged(MenuOptions option, float axis, int min = 0, int max = 1, int[] values = null)
    {
        // With a values table the stored number is an index, so the caller's min becomes the index
        // of the first entry that reaches it, and max the table's last index.
        if (values != null)
        {
            // Example: a width minimum of 11 (hits 5) gives index 1, the 12 entry; time's default
            // min of 0 gives index 0.
            min = System.Array.FindIndex(values, v => v >= min);
            max = values.Length - 1;
        }

        if (axis > 0 && optionValues[(int)option] < max)
        {
            optionValues[(int)option]++;
            AudioManager.PlayOneShot2D(chooseSelectionSound, ignoreError: true);
        }
        else if (axis < 0 && optionValues[(int)option] > min)
        {
            optionValues[(int)option]--;
            AudioManager.PlayOneShot2D(chooseSelectionSound, ignoreError: true);
        }
        else
        {
            AudioManager.PlayOneShot2D(PF_SoundBank.instance.invalidSelection, ignoreError: true);
        }

        if (values != null)
        {
            // Shows the table entry, so time index 6 reads ENDLESS and width index 1 reads 12.
            optionValueDisplay[(int)option].UpdateValue(GetStringFromValue(values[optionValues[(int)option]]));
        }
        else
        {
            optionValueDisplay[(int)option].UpdateValue($"{optionValues[(int)option]}");
        }

        optionValueDisplay[(int)option].UpdateArrows(optionValues[(int)option] > min, optionValues[(int)option] < max);

        UpdateModeName();
    }

    void PointsChange(float axis)
    {
        // Points to win range from 1 to maxPointsToWin.
        OptionChanged(MenuOptions.POINTS_TO_WIN, axis, 1, maxPointsToWin);
    }

    void TimeLimitChange(float axis)
    {
        OptionChanged(MenuOptions.TIME, axis, values: timeOptions);
        UpdateModeName();
    }

    void StartSpeedChange(float axis)
    {
        // Starting speed may rise as high as the current max. The max row's left arrow is redrawn
        // because its lower bound has just moved.
        OptionChanged(MenuOptions.STARTING_SPEED, axis, 0, MaxSpeed);
        optionValueDisplay[(int)MenuOptions.MAX_SPEED].UpdateArrows(MaxSpeed > StartingSpeed, MaxSpeed < absoluteMaxSpeed);
    }

    void MaxSpeedChange(float axis)
    {
        // Max speed may not drop below the starting speed; the starting row's right arrow follows
        // the new max.
        OptionChanged(MenuOptions.MAX_SPEED, axis, StartingSpeed, absoluteMaxSpeed);
        optionValueDisplay[(int)MenuOptions.STARTING_SPEED].UpdateArrows(StartingSpeed > 0, StartingSpeed < MaxSpeed);
    }

    void Player1HandicapChange(float axis)
    {
        // A handicap can't exceed hits to win.
        OptionChanged(MenuOptions.PLAYER_1_HANDICAP, axis, 0, HitsToWin);
    }

    void Player2HandicapChange(float axis)
    {
        OptionChanged(MenuOptions.PLAYER_2_HANDICAP, axis, 0, HitsToWin);
    }

    void HitsToWinChange(float axis)
    {
        // Hits range from 1 to width/2 - 1. Raising them can lift the width minimum and lower the
        // handicap caps, so both are refreshed.
        OptionChanged(MenuOptions.HITS_TO_WIN, axis, 1, currentMaxHits);
        UpdateBoardWidthLimit();
        UpdateHandicapLimits();
    }

    void BoardWidthChange(float axis)
    {
        // Width steps only through table entries at or above currentBoardWidthMin. The new width
        // then resets the hits cap, which may lower hits to win.
        OptionChanged(MenuOptions.BOARD_WIDTH, axis, currentBoardWidthMin, BOARD_WIDTH_MAX, boardWidthValues);
        UpdateHitsToWinLimit();
    }

    void BoardHeightChange(float axis)
    {
        // Height is a plain value from 5 to 8.
        OptionChanged(MenuOptions.BOARD_HEIGHT, axis, BOARD_HEIGHT_MIN, BOARD_HEIGHT_MAX);
        UpdateHitsToWinLimit();
    }

    void InvertChange(float axis)
    {
        // Either direction toggles the setting.
        InvertedTogglePressed();
        AudioManager.PlayOneShot2D(chooseSelectionSound, ignoreError: true);
    }


    public void InvertedTogglePressed()
    {
        SetInverted(!inverted);
    }

    /// <summary>
    /// Stores the flag, shows YES or NO and rebuilds the mode name.
    /// </summary>
    void SetInverted(bool i)
    {
        inverted = i;
        optionValueDisplay[(int)MenuOptions.INVERT].UpdateValue(i ? "YES" : "NO");

        if (modeNameText != null)
        {
            modeNameText.text = GetDescription();
        }
    }

    /// <summary>
    /// Copies the defaults into optionValues and redraws every indicator. It then re-derives the
    /// linked limits: the width minimum and the hits cap from each other, then both handicaps
    /// against the final hits to win. SetInverted(false) also rebuilds the mode name.
    /// </summary>
    void Reset()
    {
        System.Array.Copy(defaultSettings, optionValues, defaultSettings.Length);

        optionValueDisplay[(int)MenuOptions.POINTS_TO_WIN].UpdateValue(PointsToWin.ToString());
        optionValueDisplay[(int)MenuOptions.POINTS_TO_WIN].UpdateArrows(PointsToWin > 1, PointsToWin < maxPointsToWin);

        // TIME is an index and the display shows its seconds, so the default 2 shows 120.
        optionValueDisplay[(int)MenuOptions.TIME].UpdateValue(timeOptions[TimeLimit].ToString());
        optionValueDisplay[(int)MenuOptions.TIME].UpdateArrows(TimeLimit > 0, TimeLimit < timeOptions.Length - 1);

        optionValueDisplay[(int)MenuOptions.STARTING_SPEED].UpdateValue(StartingSpeed.ToString());
        optionValueDisplay[(int)MenuOptions.STARTING_SPEED].UpdateArrows(StartingSpeed > 0, StartingSpeed < MaxSpeed);

        optionValueDisplay[(int)MenuOptions.MAX_SPEED].UpdateValue(MaxSpeed.ToString());
        optionValueDisplay[(int)MenuOptions.MAX_SPEED].UpdateArrows(MaxSpeed > StartingSpeed + 1, MaxSpeed < absoluteMaxSpeed);

        // The arrows for hits, width, height and handicaps are drawn by the limit updates below.
        optionValueDisplay[(int)MenuOptions.HITS_TO_WIN].UpdateValue(HitsToWin.ToString());

        optionValueDisplay[(int)MenuOptions.BOARD_WIDTH].UpdateValue(boardWidthValues[BoardWidth].ToString());
        optionValueDisplay[(int)MenuOptions.BOARD_HEIGHT].UpdateValue(BoardHeight.ToString());

        optionValueDisplay[(int)MenuOptions.PLAYER_1_HANDICAP].UpdateValue(Player1Handicap.ToString());
        optionValueDisplay[(int)MenuOptions.PLAYER_2_HANDICAP].UpdateValue(Player2Handicap.ToString());

        UpdateBoardWidthLimit();
        UpdateHitsToWinLimit();
        UpdateHandicapLimits();

        SetInverted(false);

        AudioManager.PlayOneShot2D(chooseSelectionSound, ignoreError: true);
    }

    /// <summary>
    /// Exit writes the settings before control returns to returnMenu, which must be set beforehand.
    /// </summary>
    public void ExitPressed()
    {
        Exit();
        returnMenu.Enter();
    }

    public override void Exit()
    {
        // Settings reach GameManager before the base exit runs.
        ApplySettings();
        base.Exit();
    }

    void UpdateHitsToWinLimit()
    {
        // Example: widths 10, 12 and 14 give caps of 4, 5 and 6. Hits above the new cap are
        // lowered to it.
        currentMaxHits = (boardWidthValues[optionValues[(int)MenuOptions.BOARD_WIDTH]] / 2) - 1;
        if (HitsToWin > currentMaxHits)
        {
            HitsToWin = currentMaxHits;
            optionValueDisplay[(int)MenuOptions.HITS_TO_WIN].UpdateValue(currentMaxHits.ToString());
        }

        optionValueDisplay[(int)MenuOptions.HITS_TO_WIN].UpdateArrows(HitsToWin > 1, HitsToWin < currentMaxHits);
    }

    void UpdateBoardWidthLimit()
    {
        // Example: hits 5 gives max(10, 11) = 11, so only 12 and 14 stay reachable; hits 3 leaves
        // the floor at 10.
        currentBoardWidthMin = Mathf.Max(BOARD_WIDTH_MIN, HitsToWin * 2 + 1);
        // The left arrow needs both a width above the floor and an index above 0.
        optionValueDisplay[(int)MenuOptions.BOARD_WIDTH].UpdateArrows(boardWidthValues[BoardWidth] > currentBoardWidthMin && BoardWidth > 0, BoardWidth < boardWidthValues.Length - 1);
    }

    void UpdateHandicapLimits()
    {
        UpdateHandicapLimit((int)MenuOptions.PLAYER_1_HANDICAP);
        UpdateHandicapLimit((int)MenuOptions.PLAYER_2_HANDICAP);
    }

    /// <summary>
    /// Clamps one handicap to hits to win and redraws its arrows over the range 0 to hits.
    /// </summary>
    void UpdateHandicapLimit(int index)
    {
        if (optionValues[index] > HitsToWin)
        {
            optionValues[index] = HitsToWin;
            optionValueDisplay[index].UpdateValue(HitsToWin.ToString());
        }
        optionValueDisplay[index].UpdateArrows(optionValues[index] > 0, optionValues[index] < HitsToWin);
    }

    /// <summary>
    /// Converts table indices to real values before storing them: time in seconds (-1 for none) and
    /// width from boardWidthValues. Height and the rest are stored as they are.
    /// </summary>
    void ApplySettings()
    {
        GameManager.TransferData["StartingSpeed"] = StartingSpeed;
        GameManager.TransferData["MaxSpeed"] = MaxSpeed;
        GameManager.TransferData["PointsToWin"] = PointsToWin;
        GameManager.TransferData["RoundTimeLimit"] = timeOptions[TimeLimit];

        GameManager.PlayerHandicapLeft = optionValues[(int)MenuOptions.PLAYER_1_HANDICAP];
        GameManager.PlayerHandicapRight = optionValues[(int)MenuOptions.PLAYER_2_HANDICAP];

        GameManager.TransferData["Width"] = boardWidthValues[BoardWidth];
        GameManager.TransferData["Height"] = BoardHeight;
        GameManager.TransferData["HitsToWin"] = HitsToWin;
        // Inverted is written before IsDefault is computed, because GetIsDefaultRules reads
        // GameManager.Inverted.
        GameManager.Inverted = inverted;
        GameManager.TransferData["IsDefault"] = GetIsDefaultRules();
    }

    public void SaveSettings()
    {
    }

    void UpdateModeName()
    {
        if (modeNameText != null)
        {
            modeNameText.text = GetDescription();
        }
    }

    /// <summary>
    /// Joins the time, inverted, speed, hit and board words with spaces, uses Standard when all are
    /// empty, then appends the mode word. Example: endless time, hits 1 and Versus give "Endless
    /// Sudden Death Crash"; all defaults in Versus give "Standard Crash".
    /// </summary>
    public string GetDescription()
    {
        string description = "";

        if (!string.IsNullOrEmpty(GetTimeLimitDescription()))
        {
            description += GetTimeLimitDescription();
        }

        if (!string.IsNullOrEmpty(GetInvertedDescription()))
        {
            description += $" {GetInvertedDescription()}";
        }
        if (!string.IsNullOrEmpty(GetSpeedDescription()))
        {
            description += $" {GetSpeedDescription()}";
        }
        if (!string.IsNullOrEmpty(GetHitDescription()))
        {
            description += $" {GetHitDescription()}";
        }
        if (!string.IsNullOrEmpty(GetBoardDescription()))
        {
            description += $" {GetBoardDescription()}";
        }

        if (string.IsNullOrEmpty(description))
        {
            description += "Standard";
        }

        description += $" {GetModeDescription()}";

        return description;
    }

    /// <summary>
    /// Compares each stored setting with defaultSettings, so TIME and BOARD_WIDTH are compared as
    /// indices; any difference, or inversion, makes the result false.
    /// </summary>
    public bool GetIsDefaultRules()
    {
        if (StartingSpeed != defaultSettings[(int)MenuOptions.STARTING_SPEED])
            return false;
        if (MaxSpeed != defaultSettings[(int)MenuOptions.MAX_SPEED])
            return false;
        if (PointsToWin != defaultSettings[(int)MenuOptions.POINTS_TO_WIN])
            return false;
        if (TimeLimit != defaultSettings[(int)MenuOptions.TIME])
            return false;
        if (Player1Handicap != defaultSettings[(int)MenuOptions.PLAYER_1_HANDICAP])
            return false;
        if (Player2Handicap != defaultSettings[(int)MenuOptions.PLAYER_2_HANDICAP])
            return false;
        if (BoardWidth != defaultSettings[(int)MenuOptions.BOARD_WIDTH])
            return false;
        if (BoardHeight != defaultSettings[(int)MenuOptions.BOARD_HEIGHT])
            return false;
        if (HitsToWin != defaultSettings[(int)MenuOptions.HITS_TO_WIN])
            return false;
        if (GameManager.Inverted)
            return false;

        return true;
    }

    public string GetSpeedDescription()
    {
        // Checked first, so a max of 20 or more wins over everything. Otherwise any starting speed
        // above 0, or a max above the default, reads High Speed: start 2 with max 8 is High Speed,
        // while start 0 with max 8 is Slow.
        if (MaxSpeed >= 20)
        {
            return "Hyperspeed";
        }

        if (StartingSpeed > 0 || MaxSpeed > defaultSettings[(int)MenuOptions.MAX_SPEED])
        {
            return "High Speed";
        }
        
        if (MaxSpeed < defaultSettings[(int)MenuOptions.MAX_SPEED])
        {
            return "Slow";
        }

        return "";
    }

    public string GetHitDescription()
    {
        // The default of 3 gives no word. 1 is Sudden Death because it is checked before the
        // below-3 case, 2 is Quick and 4 or more is Endurance.
        if (HitsToWin > 3)
        {
            return "Endurance";
        }
        
        if (HitsToWin == 1)
        {
            return "Sudden Death";
        }
        
        if (HitsToWin < 3)
        {
            return "Quick";
        }

        return "";
    }

    /// <summary>
    /// BoardWidth is an index: 0 is the narrowest entry, 2 the widest and 1 the middle. Heights are
    /// compared with offsets from BOARD_HEIGHT_MIN (5, 6, 7, above 7). The middle width at height 6
    /// matches no branch, so it adds no word.
    /// </summary>
    public string GetBoardDescription()
    {
        if (BoardWidth < 1)
        {
            if (BoardHeight < BOARD_HEIGHT_MIN + 1)
            {
                return "Tiny";
            }
            else if (BoardHeight == BOARD_HEIGHT_MIN + 1)
            {
                return "Narrow";
            }
            else if (BoardHeight == BOARD_HEIGHT_MIN + 2)
            {
                return "Tower";
            }
            else if (BoardHeight > BOARD_HEIGHT_MIN + 2)
            {
                return "Skyscraper";
            }
        }
        else if (BoardWidth > 1)
        {
            if (BoardHeight < BOARD_HEIGHT_MIN + 1)
            {
                return "Alley";
            }
            else if (BoardHeight == BOARD_HEIGHT_MIN + 1)
            {
                return "Wide";
            }
            else if (BoardHeight == BOARD_HEIGHT_MIN + 2)
            {
                return "Big";
            }
            else if (BoardHeight > BOARD_HEIGHT_MIN + 2)
            {
                return "Massive";
            }
        }
        else
        {
            if (BoardHeight < BOARD_HEIGHT_MIN + 1)
            {
                return "Short";
            }
            else if (BoardHeight == BOARD_HEIGHT_MIN + 2)
            {
                return "Tall";
            }
            else if (BoardHeight > BOARD_HEIGHT_MIN + 2)
            {
                return "Giant";
            }
        }

        return "";
    }

    /// <summary>
    /// Other modes add an empty word.
    /// </summary>
    public string GetModeDescription()
    {
        if (GameManager.SelectedMode == "Versus")
        {
            return "Crash";
        }
        else if (GameManager.SelectedMode == "Doubles")
        {
            return "Doubles";
        }

        return "";
    }

    public string GetInvertedDescription()
    {
        if (inverted)
        {
            return "Inverted";
        }

        return "";
    }

    public string GetTimeLimitDescription()
    {
        // The last time entry is the -1 no-limit choice.
        if (TimeLimit == timeOptions.Length - 1)
        {
            return "Endless";
        }
        return "";
    }

    /// <summary>
    /// Negative values mean no limit; PF_GameRulesUI also uses this.
    /// </summary>
    public static string GetStringFromValue(int value)
    {
        if (value < 0)
            return "ENDLESS";

        return $"{value}";
    }
}
