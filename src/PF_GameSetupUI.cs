/*
 * Runs the character select screen. Enter reads GameManager.SelectedMode to set the select mode
 * and player counts, resets controllers, slots and cursors, and seats the first player. Update
 * keeps seating new joysticks through PlayerJoined, which fills panels, setup players and cursors
 * in the order given by nextSpotOpen. Cursors move over SquareNode graph nodes held in
 * selectedNodes, and SelectCharacter marks a slot ready until AllPlayersReady lets StartGame write
 * the picks into GameManager.TransferData and open the stage select menu. resetFlag decides
 * whether Enter wipes state, so coming back from the rules or stage screens keeps earlier choices,
 * and profile names with their taken flags are shared through the static instance.
 */
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class PF_GameSetupUI : MenuBase
{
    //Character Selection Variables
    public PF_CharacterSelectPanel[] characterPanels;
    public PF_HighscorePanel highScorePanel;
    /// <summary>
    /// Filled in Awake with only the buttons that are available and have a character, so
    /// SelectRandomCharacter and SelectRandomCharacters draw from playable entries.
    /// </summary>
    private List<PF_CharacterSelectButton> characterSelectButtons;

    //Character Selection Helpers
    public TextMeshProUGUI startGameLabel;
    /// <summary>
    /// Captured in Start from the label's scene text; ShowStartGameLabel falls back to it whenever
    /// it is given no text.
    /// </summary>
    private string defaultStartGameText;

    //Character Selection Conventino Helpers
    public GameObject controlsInfo;
    public GameObject doublesInfo;

    //Character Selection Cursors
    public PF_CharacterSelectCursor[] characterSelectCursors;
    /// <summary>
    /// numPlayers counts every slot including AI, while numHumanPlayers sizes the control arrays;
    /// Enter sets both for Endless, Targets and Doubles, but Versus and Practice leave numPlayers
    /// at its current value.
    /// </summary>
    public int numPlayers = 2;
    public int numHumanPlayers = 2;
    private CharacterSelectMode selectMode;
    public GameObject characterSelectGroup;

    //Game Rules
    public PF_GameModeOptionsUI optionsUI;

    private HoldButton backButton;

    private PF_GameRulesUI rules;

    /// <summary>
    /// Used by practice mode: 0 while the human picks, raised to 1 when the AI's turn starts, and
    /// lowered again by AIPlayerExit.
    /// </summary>
    private int currentCharacterSlot;
    /// <summary>
    /// One entry per human player, set to -1 by the reset in Enter; StartGame copies each entry
    /// into TransferData under a ControllerAssignment key.
    /// </summary>
    private int[] playerControlAssignments;

    /// <summary>
    /// Palette index per slot, set back to 0 whenever that slot's cursor moves and stepped forward
    /// by SwapPalette.
    /// </summary>
    private int[] currentPalettes;
    public enum CharacterSelectMode
    {
        LOCAL_MULTIPLAYER,
        PRACTICE,
        SINGLE_PLAYER,
        ONLINE_MULTIPLAYER
    }

    public enum PlayerStatus
    {
        EMPTY,
        WAITING,
        READY
    }

    /// <summary>
    /// When true, the controls info is shown as soon as every player is ready.
    /// </summary>
    private bool conventionMode = false;

    public PF_GameSetupPlayer[] setupPlayers;

    //Basic State Things
    private PF_Character[] selectedCharacters;
    /// <summary>
    /// True makes Enter wipe controllers and selections; StartGame and OpenGameRules set it to
    /// false before leaving so that coming back keeps state, and Enter sets it to true again at its
    /// end.
    /// </summary>
    private bool resetFlag = true;
    /// <summary>
    /// Index of the slot the next PlayerJoined call fills; raised after each join and lowered by
    /// AIPlayerExit.
    /// </summary>
    private int nextSpotOpen;

    //Graph Math
    private SquareGraph characterGraph;
    /// <summary>
    /// Graph node under each slot's cursor, indexed by slot; the character shown and picked is read
    /// from this node's button.
    /// </summary>
    public SquareNode[] selectedNodes;

    //Cursor Movement Helpers
    private SquareNode.Adjacency[] inputDirections;

    //SoundBank
    public AudioClip invalidSelectionSound;

    public PF_AIDifficultyUI aiLevelUI;

    protected float[] playerInputTimer;

    /// <summary>
    /// Slot numbers shown to players are one-based, so slot 0 reads as Player 1; in practice mode
    /// any slot past 0 is the AI, and single player and online modes fall through to the default
    /// text.
    /// </summary>
    private string GetInstructionLabelText(int playerSlot)
    {
        switch (selectMode)
        {
            case CharacterSelectMode.LOCAL_MULTIPLAYER:

                return "Player " + (playerSlot+1) + " Ready!";

            case CharacterSelectMode.PRACTICE:
                if(playerSlot == 0)
                {
                    return "Player " + (playerSlot + 1) + " Ready!";
                } else
                {
                    return "AI Ready!";
                }
                

            default:
                return "ERROR";
        }
    }

    public HoldButton BackButton
    {
        get
        {
            return backButton;
        }
    }

    public int[] PlayerControlAssignments
    {
        get
        {
            return playerControlAssignments;
        }
    }

    public delegate void ControllerResponse();

    public List<ControllerResponse> CharacterDeselectFunctions
    {
        get
        {
            return characterDeselectFunctions;
        }
    }

    public List<ControllerResponse> characterDeselectFunctions;

    //Strings for taken names etc
    public static List<string> ProfileNames
    {
        get
        {
            return instance.profileNames;
        }
    }
    public static List<bool> NameTaken
    {
        get
        {
            return instance.nameTaken;
        }
    }

    List<string> profileNames = new List<string>();
    List<bool> nameTaken = new List<bool>();
    public static PF_GameSetupUI instance;

    /// <summary>
    /// Caches the graph and the rules panel from children and publishes the instance before
    /// MenuBase's Awake runs.
    /// </summary>
    private void Awake()
    {
        characterGraph = GetComponentInChildren<SquareGraph>();
        PF_CharacterSelectButton[] buttons = GetComponentsInChildren<PF_CharacterSelectButton>();
        characterSelectButtons = new List<PF_CharacterSelectButton>();
        for(int i = 0; i < buttons.Length;i++)
        {
            if(buttons[i].Available && buttons[i].character != null)
            {
                characterSelectButtons.Add(buttons[i]);
            }
        }
        rules = GetComponentInChildren<PF_GameRulesUI>();
        instance = this;
        base.Awake();
    }

	// Use this for initialization
	void Start () {
        // The AI difficulty panel starts hidden; SelectCharacter opens it only in practice mode
        // once the AI slot has picked.
        aiLevelUI.gameObject.SetActive(false);
        defaultStartGameText = startGameLabel.text;
        backButton = GetComponentInChildren<HoldButton>();
    }

    /// <summary>
    /// Polled every frame: an unassigned non-mouse controller with any button down goes to the
    /// first human player holding neither a joystick nor a keyboard, and PlayerJoined seats a new
    /// slot. If no such player is left the method returns at once; once every human player has a
    /// device, Rewired's joystick auto-assignment is switched on.
    /// </summary>
    private void AssignJoysticksToPlayers()
    {

        foreach (Controller c in ReInput.controllers.Controllers)
        {
            if (!ReInput.controllers.IsControllerAssigned(c.type, c.id) && c.type != ControllerType.Mouse)
            {
                if (c.GetAnyButtonDown())
                {
                    Player freePlayer = FindPlayerWithoutJoystick();
                    if (freePlayer == null) { return; }
                    freePlayer.controllers.AddController(c, false);
                    PlayerJoined();
                    AudioManager.PlayOneShot2D(PF_SoundBank.instance.playerJoined);
                }
            }
        }
        if (DoAllPlayersHaveJoysticks())
        {
            ReInput.configuration.autoAssignJoysticks = true;
        }
    }

    private Player FindPlayerWithoutJoystick()
    {
        IList<Player> players = ReInput.players.Players;
        // Only the first numHumanPlayers Rewired players are searched, so AI slots never claim a
        // controller. Example: with numHumanPlayers 2, player 0 holding a keyboard and player 1
        // holding nothing, player 1 is returned.
        for (int i = 0; i < players.Count && i < numHumanPlayers; i++)
        {
            if (players[i].controllers.joystickCount <= 0 && !players[i].controllers.hasKeyboard)
            {
                return players[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Also true when numHumanPlayers is 0, because the search then finds nobody.
    /// </summary>
    private bool DoAllPlayersHaveJoysticks()
    {
        return FindPlayerWithoutJoystick() == null;
    }

    public override void Enter()
    {
        this.gameObject.SetActive(true);
        if(moveCursorSound == null)
        {
            moveCursorSound = PF_SoundBank.MenuCycle;
        }
        if(chooseSelectionSound == null)
        {
            chooseSelectionSound = PF_SoundBank.OptionConfirmed;
        }
        if(invalidSelectionSound == null)
        {
            invalidSelectionSound = PF_SoundBank.instance.invalidSelection;
        }
        // The mode is mapped before the reset block below, because the arrays there are sized from
        // the player counts set here.
        switch (GameManager.SelectedMode)
        {
            case "Versus":
                selectMode = CharacterSelectMode.LOCAL_MULTIPLAYER;
                rules.gameObject.SetActive(true);
                numHumanPlayers = 2;
                break;
            // Practice marks the second setup player as AI and leaves numPlayers unchanged, so the
            // AI keeps its own slot and panel.
            case "Practice":
                selectMode = CharacterSelectMode.PRACTICE;
                rules.gameObject.SetActive(true);
                setupPlayers[1].AI = true;
                numHumanPlayers = 1;
                break;
            case "Endless":
                selectMode = CharacterSelectMode.SINGLE_PLAYER;
                rules.gameObject.SetActive(false);
                numHumanPlayers = 1;
                numPlayers = 1;
                break;
            case "Targets":
                selectMode = CharacterSelectMode.SINGLE_PLAYER;
                rules.gameObject.SetActive(false);
                numHumanPlayers = 1;
                numPlayers = 1;
                break;
            // Online gives each setup player a photon owner of slot index plus one and leaves the
            // player counts and the rules panel as they were.
            case "Online":
                for (int i=0;i<setupPlayers.Length;i++)
                {
                    setupPlayers[i].photonView.ownerId = i + 1;
                   
                }
                selectMode = CharacterSelectMode.ONLINE_MULTIPLAYER;
                break;
            // Doubles uses four slots, all human, and switches every panel to its compact layout.
            case "Doubles":
                selectMode = CharacterSelectMode.LOCAL_MULTIPLAYER;
                rules.gameObject.SetActive(true);
                numHumanPlayers = 4;
                numPlayers = 4;
                foreach (PF_CharacterSelectPanel cs in characterPanels)
                {
                    cs.SetCompact();
                }
                break;
            default:
                break;
        }
        // Skipped after StartGame or OpenGameRules cleared the flag, so earlier selections survive
        // the return.
        if (resetFlag)
        {
            //Clear data from any potential previous sessions
            foreach (Player p in ReInput.players.GetPlayers(false))
            {
                p.controllers.ClearAllControllers();
            }
            ReInput.players.SystemPlayer.controllers.ClearAllControllers();

            ShowStartGameLabel(false);
            

            // Control arrays are sized by human players and selection arrays by all players, which
            // is why StartGame writes control assignments only for slots below numHumanPlayers.
            playerControlAssignments = new int[numHumanPlayers];
            inputDirections = new SquareNode.Adjacency[numHumanPlayers];
            playerInputTimer = new float[numHumanPlayers];
            selectedCharacters = new PF_Character[numPlayers];
            currentPalettes = new int[numPlayers];
            //Initialize the character selection information
            for (int i = 0; i < numPlayers; i++)
            {
                if (characterPanels.Length > i) { characterPanels[i].Reset(); }
                selectedCharacters[i] = null;
            }
          

            // Panels beyond numPlayers are hidden; with 2 players and 4 panels, panels 2 and 3 are
            // turned off.
            for (int i=0;i<characterPanels.Length;i++)
            {
                characterPanels[i].gameObject.SetActive((i < numPlayers));
            }

            //Initialize the character selection controls
            for (int i = 0; i < numHumanPlayers; i++)
            {
                playerControlAssignments[i] = -1;
                inputDirections[i] = SquareNode.Adjacency.NONE;
            }

            // In practice and online modes every setup player reads Rewired player 0, so one
            // device drives both picks; in the other modes slot i maps to Rewired player i.
            for (int i = 0; i < setupPlayers.Length; i++)
            {
                if (selectMode == CharacterSelectMode.PRACTICE || selectMode == CharacterSelectMode.ONLINE_MULTIPLAYER)
                {
                    setupPlayers[i].RewiredPlayer = ReInput.players.GetPlayer(0);
                }
                else
                {
                    setupPlayers[i].RewiredPlayer = ReInput.players.GetPlayer(i);
                }
            }


            // Rewired player 0 takes the controller handed over in TransferData under
            // RewiredController, and if that player owns a keyboard it is also given the mouse.
            ReInput.players.GetPlayer(0).controllers.AddController((Controller)GameManager.TransferData["RewiredController"], true);
            if(ReInput.players.GetPlayer(0).controllers.hasKeyboard)
            {
                ReInput.players.GetPlayer(0).controllers.hasMouse = true;
            }
            //Start with the first player
            PlayerJoined();

            // The first player was seated just above; in online mode a client that is not master
            // also seats slot 1 at once, while offline modes hide every cursor past the first
            // until more players join.
            if (selectMode == CharacterSelectMode.ONLINE_MULTIPLAYER)
            {
                if (!PhotonNetwork.isMasterClient)
                {
                    PlayerJoined();
                }
            } else
            {
                for(int i=1;i<characterSelectCursors.Length;i++)
                {
                    characterSelectCursors[i].gameObject.SetActive(false);
                }
            }

            // In practice the AI's setup player stays disabled until the human has picked, when
            // SelectCharacter enables it.
            if(selectMode == CharacterSelectMode.PRACTICE)
            {
                setupPlayers[1].enabled = false;
            }
        }

        
        // Handicaps apply only to the first two panels; a side without a stored handicap key is
        // set to 0.
        if(GameManager.TransferData.ContainsKey("HandicapLEFT"))
        {
            characterPanels[0].SetHandicap(GameManager.PlayerHandicapLeft);
        } else
        {
            characterPanels[0].SetHandicap(0);
        }
        if (GameManager.TransferData.ContainsKey("HandicapRIGHT"))
        {
            characterPanels[1].SetHandicap(GameManager.PlayerHandicapRight);
        } else
        {
            characterPanels[1].SetHandicap(0);
        }

        optionsUI.gameObject.SetActive(false);

        rules.UpdateValues();

        // Time scale is set to normal, and resetFlag returns to true so the next entry resets
        // unless a leaving path clears it again.
        Time.timeScale = 1.0f;
        resetFlag = true;
        controlsInfo.SetActive(false);
        doublesInfo.SetActive(GameManager.SelectedMode == "Doubles");

        // The saved name list replaces the in-memory list only when the profiles file holds a
        // Names tag; otherwise names added earlier in the session remain.
        if (ES2.Exists(GameManager.GetProfilesFilePath() + "?tag=Names",GameManager.Settings))
        {
            profileNames = new List<string>(ES2.LoadArray<string>(GameManager.GetProfilesFilePath() + "?tag=Names",GameManager.Settings));    
        }

        // Only names without a flag get a false one, so the flags of names already taken are kept
        // when the screen is entered again.
        if (ProfileNames != null)
        {
            for (int n = nameTaken.Count; n < profileNames.Count; n++)
            {
                nameTaken.Add(false);
            }
        }
    }

    public override void Exit()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Locks in the character under the cursor when it exists and is available, plays the confirm
    /// sound and hides that cursor; a node with no character first moves the cursor to a random
    /// playable button and selects again, and an unavailable character plays the invalid sound and
    /// returns false. Node, panel and cursor are indexed by characterSlot, the setup player's state
    /// by playerSlot.
    /// </summary>
    public bool SelectCharacter(int playerSlot, int characterSlot)
    {
        if ((selectedNodes[characterSlot].GetComponent<PF_CharacterSelectButton>().character != null) && (selectedNodes[characterSlot].GetComponent<PF_CharacterSelectButton>().Available))
        {
            selectedCharacters[characterSlot] = selectedNodes[characterSlot].GetComponent<PF_CharacterSelectButton>().character;
            characterPanels[characterSlot].SetAnimationTrigger("Attack");
            characterPanels[characterSlot].Ready(true);



            switch (selectMode)
            {
                case CharacterSelectMode.LOCAL_MULTIPLAYER:
                    
                    setupPlayers[playerSlot].CurrentState = PF_GameSetupPlayer.State.READY;
                        break;
                // In practice the first pick hands control to the AI slot: the human's setup
                // player is disabled, the AI's enabled and slot 1 seated; the second pick marks
                // ready and opens the AI difficulty panel, which keeps AllPlayersReady false while
                // it is active.
                case CharacterSelectMode.PRACTICE:
                    if (currentCharacterSlot > 0)
                    {
                        setupPlayers[playerSlot].CurrentState = PF_GameSetupPlayer.State.READY;
                        aiLevelUI.Activate();
                    } else
                    {
                        setupPlayers[0].enabled = false;
                        setupPlayers[1].enabled = true;
                        currentCharacterSlot++;
                        PlayerJoined();
                    }
                    break;
                case CharacterSelectMode.SINGLE_PLAYER:
                    setupPlayers[playerSlot].CurrentState = PF_GameSetupPlayer.State.READY;
                    break;
                case CharacterSelectMode.ONLINE_MULTIPLAYER:
                    setupPlayers[playerSlot].CurrentState = PF_GameSetupPlayer.State.READY;
                    break;
            }


            AudioManager.PlayOneShot2D(chooseSelectionSound);
            if (AllPlayersReady())
            {
                ShowStartGameLabel(true);
                if (conventionMode)
                {
                    controlsInfo.SetActive(true);
                }
            } 
            characterSelectCursors[characterSlot].gameObject.SetActive(false);
        } else if ((selectedNodes[characterSlot].GetComponent<PF_CharacterSelectButton>().character == null)) {
            SelectRandomCharacter(characterSlot);
            SelectCharacter(playerSlot, characterSlot);
        }else
        {
            AudioManager.PlayOneShot2D(invalidSelectionSound);
            return false;
        }
        UpdateCursorOverlaps();

        return true;
    }

    public void ToggleInfo(int playerSlot)
    {
        characterPanels[playerSlot].ToggleInfo();
    }

    /// <summary>
    /// Steps to the next palette the player's unlock level allows, wrapping to 0 past the end, then
    /// applies its material to the portrait. Example: 3 palettes, current 1, palette 2 needing a
    /// higher level: the index goes to 2, is skipped, wraps to 0 and stops there if 0 is unlocked.
    /// </summary>
    public void SwapPalette(int index)
    {
        PF_Character c = selectedNodes[index].GetComponent<PF_CharacterSelectButton>().character;
        if(c != null)
        {
            do
            {
                currentPalettes[index]++;
                if (currentPalettes[index] >= c.palettes.Length)
                {
                    currentPalettes[index] = 0;
                }
            } while (c.palettes[currentPalettes[index]].LevelRequired > PF_UnlockManager.GetLevel());

            characterPanels[index].characterPortrait.material = c.palettes[currentPalettes[index]].material;
        }

    }

    /// <summary>
    /// Undoes the AI's pick, hides the difficulty panel, enables the first setup player and
    /// disables the AI's.
    /// </summary>
    public void PracticeAIDeselectCharacter()
    {
        DeselectCharacter(1);
        aiLevelUI.gameObject.SetActive(false);
        setupPlayers[0].enabled = true;
        setupPlayers[1].enabled = false;
    }

    /// <summary>
    /// Backs out of the AI's turn in practice: hides the AI cursor, steps currentCharacterSlot and
    /// nextSpotOpen back so a later PlayerJoined reuses slot 1, and reopens the human's pick.
    /// </summary>
    private void AIPlayerExit()
    {
        characterSelectCursors[currentCharacterSlot].gameObject.SetActive(false);
        currentCharacterSlot--;
        nextSpotOpen--;
        DeselectCharacter(0);
        setupPlayers[0].enabled = true;
        setupPlayers[1].enabled = false;
    }

    /// <summary>
    /// Reverses a pick for one slot: the cursor reappears, the setup player returns to choosing,
    /// and the start label, controls info and AI difficulty panel are hidden since not every player
    /// can be ready now.
    /// </summary>
    public void DeselectCharacter(int playerSlot)
    {
        selectedCharacters[playerSlot] = null;
        characterSelectCursors[playerSlot].gameObject.SetActive(true);
        UpdateCursorOverlaps();
        setupPlayers[playerSlot].CurrentState = PF_GameSetupPlayer.State.SELECTING_CHARACTER;

        

        ShowStartGameLabel(false);

        AudioManager.PlayOneShot2D(invalidSelectionSound);

        characterPanels[playerSlot].Ready(false);
        controlsInfo.SetActive(false);
        aiLevelUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Requires every slot, AI included, to be READY and the AI difficulty panel to be inactive or
    /// disabled, so a practice game cannot start while difficulty is still being chosen.
    /// </summary>
    private bool AllPlayersReady()
    {
        for (int i = 0; i < numPlayers; i++)
        {
            if (setupPlayers[i].CurrentState != PF_GameSetupPlayer.State.READY)
            {
                return false;
            }
        }
        if (aiLevelUI.gameObject.activeSelf && aiLevelUI.enabled)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Looks at picks rather than setup states: true once any slot holds a selected character.
    /// </summary>
    private bool AnyPlayersReady()
    {
        for (int i = 0; i < numPlayers; i++)
        {
            if (selectedCharacters[i] != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Seats the next open slot and advances nextSpotOpen; once every panel is in use further joins
    /// change nothing. Example: with two panels and nextSpotOpen at 2, it returns at once.
    /// </summary>
    public void PlayerJoined()
    {
        Debug.Log("Player Joined: "+nextSpotOpen);
        if (characterPanels.Length <= nextSpotOpen) { return; }

        characterPanels[nextSpotOpen].PlayerJoined(true);
        setupPlayers[nextSpotOpen].PlayerJoined();
        ActivateCursor(nextSpotOpen++);
    }

    /// <summary>
    /// Shows panel info for the node already under this slot's cursor, so selectedNodes must hold a
    /// node for the slot before it joins.
    /// </summary>
    private void ActivateCursor(int index)
    {
        UpdateCharacterInfo(index, selectedNodes[index].GetComponent<PF_CharacterSelectButton>().character);
        characterPanels[index].Ready(false);
        characterSelectCursors[index].gameObject.SetActive(true);
        characterSelectCursors[index].SelectNode(selectedNodes[index]);
    }

    void Update()
    {
        //Player reassignment if they have a joystick plugged in
        AssignJoysticksToPlayers();
    }

    /// <summary>
    /// Unsubscribes itself from the video's end event before stopping playback and loading the main
    /// menu, so each subscription runs it once.
    /// </summary>
    private void TrailerCallback(VideoPlayer vp)
    {
        GameManager.VideoPlayer.loopPointReached -= TrailerCallback;
        GameManager.VideoPlayer.Stop();
        GameManager.LoadLevel("PF_MainMenu");
    }

    /// <summary>
    /// Mouse or keyboard pick: each keyboard-owning slot, in order, that is still choosing moves to
    /// the clicked node and selects it, and the loop stops at the first keyboard-owning slot that
    /// is not choosing.
    /// </summary>
    public override void OptionSelected(int option)
    {
        for (int i = 0; i < numPlayers; i++)
        {
            if (setupPlayers[i].RewiredPlayer.controllers.hasKeyboard)
            {
                if (setupPlayers[i].CurrentState != PF_GameSetupPlayer.State.SELECTING_CHARACTER) { break; }
                    SetCursorPosition(i, optionObjects[option].GetComponent<SquareNode>());
                   SelectCharacter(i, setupPlayers[i].characterSlot);
            }
        }
    }

    /// <summary>
    /// Hover version of OptionSelected: moves the cursor without selecting, under the same keyboard
    /// and state checks.
    /// </summary>
    public override void ChangeSelected(int s)
    {
        for (int i = 0; i < numPlayers; i++)
        {
            if (setupPlayers[i].RewiredPlayer.controllers.hasKeyboard)
            {
                if (setupPlayers[i].CurrentState != PF_GameSetupPlayer.State.SELECTING_CHARACTER) { break; }
                SetCursorPosition(i, optionObjects[s].GetComponent<SquareNode>());
            }
        }
    }

    /// <summary>
    /// The direction's numeric value indexes the current node's neighbors array directly.
    /// </summary>
    public void MoveCursor(int playerSlot, SquareNode.Adjacency direction)
    {
        SetCursorPosition(playerSlot, selectedNodes[playerSlot].neighbors[(int) direction]);
    }

    /// <summary>
    /// Every move plays the cursor sound, resets the slot's palette to 0 and refreshes overlap and
    /// panel info, so a palette chosen with SwapPalette is dropped when the cursor leaves.
    /// </summary>
    private void SetCursorPosition(int playerSlot, SquareNode node)
    {
        AudioManager.PlayOneShot2D(moveCursorSound);
        selectedNodes[playerSlot] = node;

        characterSelectCursors[playerSlot].SelectNode(node);
        currentPalettes[playerSlot] = 0;
        UpdateCursorOverlaps();
        UpdateCharacterInfo(playerSlot, selectedNodes[playerSlot].GetComponent<PF_CharacterSelectButton>().character);

    }

    /// <summary>
    /// Only cursors 0 and 1 are compared: EnableOverlap gets false when both are shown on the same
    /// node, and true in every other case, including when either cursor is hidden.
    /// </summary>
    private void UpdateCursorOverlaps()
    {
        if (characterSelectCursors[0].gameObject.activeSelf && characterSelectCursors[1].gameObject.activeSelf)
        {
            if (characterSelectCursors[0].MyNode == characterSelectCursors[1].MyNode)
            {
                characterSelectCursors[0].EnableOverlap(false);
                characterSelectCursors[1].EnableOverlap(false);
            }
            else
            {
                characterSelectCursors[0].EnableOverlap(true);
                characterSelectCursors[1].EnableOverlap(true);
            }
        } else
        {
            characterSelectCursors[0].EnableOverlap(true);
            characterSelectCursors[1].EnableOverlap(true);
        }
    }

    /// <summary>
    /// Chooses among three panel views: no character gives the random view, an unavailable button
    /// the demo view, and otherwise the character itself; the high-score panel shows only for a
    /// playable character in single player mode, with the score looked up by character and
    /// upper-cased mode name.
    /// </summary>
    private void UpdateCharacterInfo(int playerSlot, PF_Character character)
    {
        PF_CharacterSelectButton nodeObject = selectedNodes[playerSlot].GetComponent<PF_CharacterSelectButton>();
        if(character == null)
        {
            characterPanels[playerSlot].SetRandom();
            if(highScorePanel != null)
            {
                highScorePanel.gameObject.SetActive(false);
            }
        } else if(!nodeObject.Available)
        {
            characterPanels[playerSlot].SetDemo();
            if (highScorePanel != null)
            {
                highScorePanel.gameObject.SetActive(false);
            }
        }
        else
        {
            characterPanels[playerSlot].SetCharacter(nodeObject);
            if (highScorePanel != null)
            {
                highScorePanel.gameObject.SetActive(selectMode == CharacterSelectMode.SINGLE_PLAYER);
                if(highScorePanel.gameObject.activeSelf)
                {
                    highScorePanel.SetScore(PF_StatsManager.GetHighScore(nodeObject.character,GameManager.SelectedMode.ToUpper()));
                }
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame so the portrait's layout size is current, then places it at
    /// the button's offset lowered by its scaled height, mirrored for slot 1. Example: offset (40,
    /// 10), height 200 and scale 1 give (40, -190) for slot 0 and (-40, -190) for slot 1.
    /// </summary>
    IEnumerator SetPortraitPosition(int playerSlot, PF_CharacterSelectButton currentButton)
    {
        yield return new WaitForEndOfFrame();
        RectTransform rt = characterPanels[playerSlot].characterPortrait.rectTransform;
        Vector2 offset = currentButton.offset;
        Vector2 d = rt.sizeDelta;
        if (playerSlot == 1)
        {
            offset.x = offset.x * -1;
        }
        offset.y += (-d.y * rt.localScale.y);
        rt.anchoredPosition = offset;
    }

    /// <summary>
    /// A null or empty text restores the default label text captured in Start.
    /// </summary>
    public void ShowStartGameLabel(bool active, string text = "")
    {

        startGameLabel.text = string.IsNullOrEmpty(text) ? defaultStartGameText : text;
        startGameLabel.gameObject.SetActive(active);
    }

    /// <summary>
    /// Does nothing unless every slot is ready, or if a gameplay load is already pending; clears
    /// resetFlag so coming back from stage select keeps the choices, then writes per-slot keys into
    /// TransferData before switching menus.
    /// </summary>
    public void StartGame()
    {

        if (!AllPlayersReady()) { return; }
        if (GameManager.instance.levelToLoad == "PF_Gameplay") { return; }

        resetFlag = false;




        // Keys take the slot number as suffix, for example CharacterSelection0 and Palette0 for
        // slot 0, and AI slots get no ControllerAssignment key.
        for (int i = 0; i < numPlayers; i++)
        {
            if (i < numHumanPlayers)
            {
                GameManager.TransferData["ControllerAssignment" + i] = playerControlAssignments[i];
            }
            GameManager.TransferData["CharacterSelection" + i] = selectedCharacters[i].gameObject;
            GameManager.TransferData["Palette" + i] = currentPalettes[i];
        }
        ShowStartGameLabel(true,"Starting Game!!");
        AudioManager.PlayOneShot2D(PF_SoundBank.instance.waveCrash);
        Exit();
        PF_StageSelectUI.instance.Enter();
    }

    /// <summary>
    /// In practice, once the AI's turn has begun, going back steps out of that turn instead of
    /// leaving; otherwise the main menu scene is loaded.
    /// </summary>
    public void ReturnToMenu()
    {
        if (selectMode == CharacterSelectMode.PRACTICE && currentCharacterSlot > 0)
        {
            AIPlayerExit();
            return;
        }
        GameManager.LoadLevel("PF_MainMenu");
    }

    /// <summary>
    /// Opens the rules options only while the rules panel is active, which Enter turns off for
    /// Endless and Targets; resetFlag is cleared and the options screen is told to return here.
    /// </summary>
    public void OpenGameRules()
    {
        if(rules.gameObject.activeSelf)
        {
            resetFlag = false;
            optionsUI.ReturnMenu = this;
            optionsUI.Enter();
            Exit();
        }
    }

    /// <summary>
    /// Draws buttons at random until one has an available character, then moves the slot's cursor
    /// onto it so the node and panel reflect the pick.
    /// </summary>
    public void SelectRandomCharacter(int playerSlot)
    {
        PF_CharacterSelectButton button = null;
        do
        {
            button = characterSelectButtons[UnityEngine.Random.Range(0, characterSelectButtons.Count)];
        } while (button.character == null || !button.Available);
        SetCursorPosition(playerSlot, button.GetComponentInChildren<SquareNode>());
    }

    /// <summary>
    /// Fills every slot with a random button's character without using the cursors, writing the
    /// same TransferData keys as StartGame with palette 0 and no controller assignment.
    /// </summary>
    public void SelectRandomCharacters()
    {
        selectedCharacters = new PF_Character[numPlayers];
        for (int i = 0; i < numPlayers; i++)
        {
            selectedCharacters[i] = characterSelectButtons[UnityEngine.Random.Range(0, characterSelectButtons.Count)].character;
            GameManager.TransferData["CharacterSelection" + i] = selectedCharacters[i].gameObject;
            GameManager.TransferData["Palette" + i] = 0;
        }
    }

    /// <summary>
    /// Finds the name's index and hands over to the index overload; a name missing from the list
    /// gives an index of -1.
    /// </summary>
    public bool NameSelected(string name, bool b)
    {
        int index = profileNames.FindIndex(x => x == name);
        return NameSelected(index, b);
    }

    /// <summary>
    /// Claiming (b true) a name already taken returns false and changes nothing; releasing, or
    /// claiming a free name, stores the flag and sends the whole flag list to every panel's profile
    /// selector.
    /// </summary>
    public bool NameSelected(int index, bool b)
    {
        if (NameTaken[index] && b)
        {
            return false;
        }
        else
        {
            NameTaken[index] = b;
            for (int i=0;i<characterPanels.Length;i++)
            {
                characterPanels[i].profileSelector.UpdateTaken(NameTaken.ToArray());
            }
            return true;
        }
    }

    /// <summary>
    /// Adds the name with a cleared flag, keeping both lists the same length, and saves the full
    /// name list to the profiles file under the Names tag.
    /// </summary>
    public void AddName(string s)
    {
        profileNames.Add(s);
        nameTaken.Add(false);
        ES2.Save(profileNames.ToArray(), GameManager.GetProfilesFilePath() + "?tag=Names",GameManager.Settings);
    }
}
