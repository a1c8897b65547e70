/*
 * Runs one player slot's control-setup panel through four steps: waiting for a controller, picking
 * a profile name, typing a new name on an on-screen keyboard, and remapping buttons.
 * SetDisplayState is the one switch point. It shows the panel whose array index equals the state's
 * enum value and then opens the matching child component. Profile names and their taken flags live
 * on the parent menu, which this class updates when a name is picked, released, added or deleted.
 * Setup must run before any state change, because most branches call parentMenu.
 */
using UnityEngine;
using Rewired;
using DG.Tweening;
using I2.Loc;

public class PF_ControlMappingPlayer : MonoBehaviour
{
    private PF_ControlMappingUI mapper;                 // Used for mapping keys
    private PF_ProfileSelectionUI profileSelector;      // Used for selecting new profiles
    private PF_OnScreenKeyboard keyboard;
    /// <summary>
    /// Rewired player id for this panel, and also the slot key used when loading, saving and
    /// deleting profile data.
    /// </summary>
    public int playerSlot;

    Player player;
    Controller controller;

    public PF_ControlMappingMenu parentMenu;

    private int profileIndex;
    private string profileName;

    /// <summary>
    /// Each value doubles as an index into displayPanels, so the panel array must follow this
    /// order.
    /// </summary>
    public enum DisplayState
    {
        PRESS_ANY_KEY,
        SELECT_PROFILE,
        MAP_INPUT,
        KEYBOARD,
    }
    DisplayState displayState = DisplayState.PRESS_ANY_KEY;
    public GameObject[] displayPanels;

    public Player Player
    {
        get
        {
            return player;
        }
    }

    private void Awake()
    {
        // The player is fetched here and again in Start, so a playerSlot changed between Awake and
        // Start is still picked up.
        player = ReInput.players.GetPlayer(playerSlot);
        mapper = GetComponentInChildren<PF_ControlMappingUI>();
        profileSelector = GetComponentInChildren<PF_ProfileSelectionUI>();
        keyboard = GetComponentInChildren<PF_OnScreenKeyboard>();
    }

    void Start()
    {
		player = ReInput.players.GetPlayer(playerSlot);
    }

    void Update()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
        SetDisplayState(DisplayState.PRESS_ANY_KEY);
    }

    public void Setup(PF_ControlMappingMenu m)
    {
        parentMenu = m;
    }

    public void SetDisplayState(DisplayState s)
    {
        displayState = s;
        // Only the panel at the state's index stays active; for example, MAP_INPUT (2) leaves just
        // displayPanels[2] on.
        for(int i = 0;i < displayPanels.Length; i++)
        {
            displayPanels[i].SetActive((int)s == i);
        }

        if(s == DisplayState.KEYBOARD)
        {
            keyboard.Show("What's Your Name?", 12);
        }
        else if(s == DisplayState.SELECT_PROFILE)
        {
            // This player's earlier confirmed name is released before NameTaken is read on the
            // next line.
            DeselectCurrentName();
            profileSelector.Show(parentMenu.ProfileNames.ToArray(), parentMenu.NameTaken.ToArray());

        }
        else if(s == DisplayState.MAP_INPUT)
        {
            mapper.Show(profileName);
        }
        else if(s == DisplayState.PRESS_ANY_KEY)
        {
            // Going back to the first screen unassigns the controller, frees the name and tells
            // the parent this player has stopped mapping.
            player.controllers.ClearAllControllers();
            DeselectCurrentName();
            parentMenu.PlayerStoppedMapping(player);
        }
        else
        {
            parentMenu.PlayerStartedMapping(player);
        }
    }

    public void BackPressed()
    {

		// In PRESS_ANY_KEY there is no case, so Back does nothing.
		switch (displayState)
		{
			case DisplayState.KEYBOARD:
				SetDisplayState(DisplayState.SELECT_PROFILE);
				break;
			case DisplayState.MAP_INPUT:
				SetDisplayState(DisplayState.SELECT_PROFILE);
				break;
			case DisplayState.SELECT_PROFILE:
				SetDisplayState(DisplayState.PRESS_ANY_KEY);
				break;
		}
    }

    public void UpdateTaken(bool[] taken)
    {
        profileSelector.UpdateTaken(taken);
    }

    public void OpenKeyboardForName()
    {
        SetDisplayState(DisplayState.KEYBOARD);
    }

    public void NameSelected(int index)
    {
        profileIndex = index;
        // profileName must be set before entering MAP_INPUT, since that branch passes it to
        // mapper.Show to load the profile.
        mapper.PlayerName = profileName = parentMenu.ProfileNames[profileIndex];
        SetDisplayState(DisplayState.MAP_INPUT);

        parentMenu.NameSelected(index, true);
    }

    public void DeselectCurrentName()
    {
        // Looks up the selector's confirmed name; if it is not in the list, the index is -1 and
        // nothing is released.
        int i = parentMenu.ProfileNames.FindIndex(x => x == profileSelector.ConfirmedName);
        if(i >= 0)
        {
            parentMenu.NameSelected(i, false);
        }
    }

    public void AddController(Controller c)
    {
        // The true argument is Rewired's removeFromOtherPlayers, so this controller leaves any
        // other player that holds it.
        player.controllers.AddController(c, true);
        SetDisplayState(DisplayState.SELECT_PROFILE);
    }

    public void DeleteName()
    {
        // Selector entries are offset by one from ProfileNames; for example, curSelection 3
        // deletes ProfileNames[2].
        Debug.Log("Delete Name: " + parentMenu.ProfileNames[profileSelector.curSelection-1]);
        string del = parentMenu.ProfileNames[profileSelector.curSelection - 1];
        // The name is removed both from the parent's list and from this slot's saved Rewired data.
        parentMenu.DeleteName(del);
        (ReInput.userDataStore as Rewired.Data.UserDataStore_Profile).DeletePlayer(playerSlot, del);
        AudioManager.PlayOneShot2D(PF_SoundBank.instance.invalidSelection, true);
    }

    public void UpdateNames(string[] s, bool[] b)
    {
        profileSelector.SetupNames(s, b);
    }

    public void MappingComplete()
    {
        SetDisplayState(DisplayState.PRESS_ANY_KEY);
    }

    public void SubmitName(string s)
    {
        // List.Contains compares strings exactly, so names that differ only in case are both
        // accepted.
        if (parentMenu.ProfileNames.Contains(s))
        {
            keyboard.ShowMessage("Names already taken! Try again!");
        }
        else
        {
            // Set before entering MAP_INPUT, so mapper.Show loads the new profile s.
            mapper.PlayerName = profileSelector.ConfirmedName = profileName = s;
            SetDisplayState(DisplayState.MAP_INPUT);
            parentMenu.AddName(s);
        }
    }

    public void CancelName()
    {
        SetDisplayState(DisplayState.SELECT_PROFILE);
    }
}
