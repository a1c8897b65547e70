/*
 * Drives one player slot on the networked character-setup screen. Only the owning client reads
 * that player's Rewired input, and submit, back and cursor moves go out as RPCs to all clients, so
 * each client makes the same calls on PF_GameSetupUI. The state runs from WAITING_TO_JOIN to
 * SELECTING_CHARACTER through PlayerJoined, then to READY once a character is accepted, and back
 * again with Back. From READY the player can enter PROFILE_SELECTION or MAPPING_CONTROLS, where
 * ReceiveInput ignores input until a callback returns the state to READY.
 */
using UnityEngine;
using Rewired;
using Photon;
using Rewired.Data;
using I2.Loc;

public class PF_GameSetupPlayer : PunBehaviour
{
    /// <summary>
    /// Assigned in Start to the submit and back handlers; ProcessInputs calls them.
    /// </summary>
    public PF_GameSetupUI.ControllerResponse SubmitResponse;
    public PF_GameSetupUI.ControllerResponse BackResponse;

    private Player player;
    public Player RewiredPlayer
    {
        get => player;
        set => player = value;
    }

    public int playerSlot;
    public int characterSlot;
    private bool isAI;

    public bool AI
    {
        get => isAI;
        set => isAI = value;
    }

    /// <summary>
    /// Last stick direction found by ReceiveInput; NONE while the stick is centered.
    /// </summary>
    private SquareNode.Adjacency direction = SquareNode.Adjacency.NONE;

    public bool SelectingCharacter => state == State.SELECTING_CHARACTER;

    public enum State
    {
        WAITING_TO_JOIN,
        SELECTING_CHARACTER,
        READY,
        CHANGING_DIFFICULTY,
        MAPPING_CONTROLS,
        PROFILE_SELECTION
    }
    private State state = State.WAITING_TO_JOIN;
    /// <summary>
    /// Setting the state also sets the panel's instruction hint: 0 while choosing, 1 when a human
    /// is ready and -1 when an AI is ready. Other states leave the hint alone.
    /// </summary>
    public State CurrentState
    {
        get => state;
        set
        { 
            state = value;

            if (value == State.SELECTING_CHARACTER)
            {
                panel.SetToggleInstructions(0);
            }
            if (value == State.READY)
            {
                if (!isAI)
                {
                    panel.SetToggleInstructions(1);
                }
                else
                {
                    panel.SetToggleInstructions(-1);
                }
            }
        }
    }

    public PF_CharacterSelectPanel panel;

    /// <summary>
    /// Repeat delay for cursor moves while the stick is held.
    /// </summary>
    private float playerInputTimer;
    private const float CHANGE_DELAY = 0.3f;

    private void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        SubmitResponse = SubmitDelegate;
        BackResponse = BackDelegate;

        if (panel != null && panel.controlMapper != null)
        {
            // Finishing a control mapping returns this player to READY.
            panel.controlMapper.mappingComplete = MappingCallback;
        }
    }

    private void Update()
    {
        // Only the owning client reads its controller; the other clients learn of the input
        // through the RPCs.
        if (photonView.isMine)
        {
            ReceiveInput();
        }
    }

    bool submitPressed = false;
    bool cancelPressed = false;

    /// <summary>
    /// Runs on every client. While choosing, if the setup UI accepts the character, the player
    /// becomes READY and is removed from BackButton's players. While ready, it starts the game.
    /// </summary>
    [PunRPC]
    void SubmitDelegate()
    {
        if (state == State.SELECTING_CHARACTER)
        {
            if (PF_GameSetupUI.instance.SelectCharacter(playerSlot, characterSlot))
            {
                CurrentState = State.READY;
                PF_GameSetupUI.instance.BackButton.RemovePlayer(player);
            }
        }
        else if (state == State.READY)
        {
            PF_GameSetupUI.instance.StartGame();
        }
    }

    /// <summary>
    /// Runs on every client. When ready, it undoes the pick and adds the player back to BackButton;
    /// when choosing in an AI slot, it returns to the menu.
    /// </summary>
    [PunRPC]
    void BackDelegate()
    {
        if (state == State.READY)
        {
            PF_GameSetupUI.instance.DeselectCharacter(playerSlot);
            state = State.SELECTING_CHARACTER;
            PF_GameSetupUI.instance.BackButton.AddPlayer(player);
        }
        else if (state == State.SELECTING_CHARACTER && AI)
        {
            PF_GameSetupUI.instance.ReturnToMenu();
            PF_GameSetupUI.instance.BackButton.AddPlayer(player);
        }
    }

    /// <summary>
    /// Moves this player's character-slot cursor on every client.
    /// </summary>
    [PunRPC]
    void MoveCursor(SquareNode.Adjacency direction)
    {
        PF_GameSetupUI.instance.MoveCursor(characterSlot, direction);
    }

    /// <summary>
    /// Toggles info for this slot on the local client only, without an RPC.
    /// </summary>
    void InfoDelegate()
    {
        PF_GameSetupUI.instance.ToggleInfo(playerSlot);
    }

    public void ReceiveInput()
    {
        // Input is ignored until the player joins, and during control mapping or profile
        // selection.
        if (state == State.WAITING_TO_JOIN)
            return;

        if (state == State.MAPPING_CONTROLS)
            return;

        if (state == State.PROFILE_SELECTION)
            return;

        submitPressed = false;
        cancelPressed = false;

        if (player.GetButtonDown("Submit"))
        {
            photonView.RPC("SubmitDelegate", PhotonTargets.All);
        }
        if (player.GetButtonDown("Back"))
        {
            photonView.RPC("BackDelegate", PhotonTargets.All);
        }
        if (player.GetButtonDown("Info"))
        {
            InfoDelegate();
        }
        if (player.GetButtonDown("Options"))
        {
            PF_GameSetupUI.instance.OpenGameRules();
        }

        if (SelectingCharacter)
        {
            if (player.GetButtonDown("SwapPalette"))
            {
                PF_GameSetupUI.instance.SwapPalette(characterSlot);
            }

            // Values below 0.01 on both axes count as centered. Otherwise the larger axis wins and
            // a tie goes to vertical; for example, horizontal 0.6 with vertical -0.8 gives SOUTH.
            float horizontal = player.GetAxis("Horizontal");
            float vertical = player.GetAxis("Vertical");
            if (Mathf.Abs(horizontal) < 0.01f && Mathf.Abs(vertical) < 0.01f)
            {
                direction = SquareNode.Adjacency.NONE;
            }
            else if (Mathf.Abs(horizontal) > Mathf.Abs(vertical))
            {
                if (horizontal < 0)
                {
                    direction = SquareNode.Adjacency.WEST;
                }
                else if (horizontal > 0)
                {
                    direction = SquareNode.Adjacency.EAST;
                }
            }
            else
            {
                if (vertical < 0)
                {
                    direction = SquareNode.Adjacency.SOUTH;
                }
                else if (vertical > 0)
                {
                    direction = SquareNode.Adjacency.NORTH;
                }
            }

            // After a release the timer is 0, so a new direction moves at once and then repeats
            // every CHANGE_DELAY seconds; centering the stick zeroes the timer.
            if (direction != SquareNode.Adjacency.NONE)
            {
                playerInputTimer -= Time.deltaTime;
                if (playerInputTimer <= 0)
                {
                    playerInputTimer = CHANGE_DELAY;
                    photonView.RPC("MoveCursor", PhotonTargets.All, direction);
                }
            }
            else
            {
                playerInputTimer = 0;
            }
        }
        else if (!isAI && player.GetButtonDown("SwapPalette") && state == State.READY)
        {
            // Reached only by a human player who is READY and pressed the palette button.
            OpenProfileNameSelector();
        }
    }

    void ProcessInputs()
    {
        if (submitPressed)
        {
            if (SubmitResponse != null)
            {
                SubmitResponse();
            }

            submitPressed = false;
        }

        if (cancelPressed)
        {
            if (BackResponse != null)
            {
                BackResponse();
            }
            cancelPressed = false;
        }

        if (direction != SquareNode.Adjacency.NONE)
        {
            playerInputTimer -= Time.deltaTime;
            if (playerInputTimer <= 0)
            {
                playerInputTimer = CHANGE_DELAY;
                MoveCursor(direction);
            }
        }
        else
        {
            playerInputTimer = 0;
        }
    }

    /// <summary>
    /// Sets up the input icons from the player's first controller only. With no Rewired player it
    /// falls back to a joystick with an empty name.
    /// </summary>
    public void PlayerJoined()
    {
        CurrentState = State.SELECTING_CHARACTER;

        if (RewiredPlayer != null)
        {
            foreach (Controller c in RewiredPlayer.controllers.Controllers)
            {
                panel.SetupInputDisplays(c.type, c.name);
                break;
            }
        }
        else
        {
            panel.SetupInputDisplays(ControllerType.Joystick, "");
        }
    }

    /// <summary>
    /// PROFILE_SELECTION blocks ReceiveInput. A name confirmed earlier is passed to the setup UI
    /// before the list opens.
    /// </summary>
    public void OpenProfileNameSelector()
    {
        CurrentState = State.PROFILE_SELECTION;

        if (!string.IsNullOrEmpty(panel.profileSelector.ConfirmedName))
        {
            PF_GameSetupUI.instance.NameSelected(panel.profileSelector.ConfirmedName, false);
        }

        PF_GameSetupUI.instance.characterPanels[playerSlot].OpenProfileNameSelection();

    }

    public void ProfileSelectCancel()
    {
        CurrentState = State.READY;
        panel.CloseProfileNameSelection();
    }

    /// <summary>
    /// A name already in ProfileNames is refused with the invalid sound and the keyboard stays
    /// open; otherwise the name is added, the keyboard closes and the player returns to READY.
    /// </summary>
    public void SubmitName(string s)
    {
        if (PF_GameSetupUI.ProfileNames.Contains(s))
        {
            AudioManager.PlayOneShot2D(PF_SoundBank.instance.invalidSelection, true);
            return;
        }

        PF_GameSetupUI.instance.AddName(s);
        AudioManager.PlayOneShot2D(PF_SoundBank.instance.optionConfirmed, true);

        panel.CloseKeyboard();
        CurrentState = State.READY;
    }

    /// <summary>
    /// Stores the chosen name under PlayerName plus the slot number in TransferData and loads that
    /// profile's saved input for this Rewired player. The cast requires ReInput.userDataStore to be
    /// a UserDataStore_Profile.
    /// </summary>
    public void NameSelected(int index)
    {
        PF_GameSetupUI.instance.NameSelected(index, true);
        string name = PF_GameSetupUI.ProfileNames[index];
        GameManager.TransferData[$"PlayerName{playerSlot}"] = name;

        UserDataStore_Profile datastore = (UserDataStore_Profile)ReInput.userDataStore;
        datastore.LoadPlayer(player.id, name);

        PF_GameSetupUI.instance.characterPanels[playerSlot].NameSelectConfirm(index);
        CurrentState = State.READY;
    }

    /// <summary>
    /// Swaps the name list for the keyboard, and KeyboardCancel swaps back; the state stays
    /// PROFILE_SELECTION throughout.
    /// </summary>
    public void OpenKeyboardForName()
    {
        panel.CloseProfileNameSelection();
        PF_GameSetupUI.instance.characterPanels[playerSlot].OpenKeyboardForProfile();
    }

    public void KeyboardCancel()
    {
        panel.CloseKeyboard();
        panel.OpenProfileNameSelection();
    }

    /// <summary>
    /// MAPPING_CONTROLS blocks ReceiveInput until MappingCallback sets READY and re-activates the
    /// panel.
    /// </summary>
    public void StartControlMapping()
    {
        CurrentState = State.MAPPING_CONTROLS;
        PF_GameSetupUI.instance.characterPanels[playerSlot].StartControlMapping();
    }

    void MappingCallback()
    {
        CurrentState = State.READY;
        panel.gameObject.SetActive(true);
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
