/*
 * Runs the control mapping screen. On entry it clears every player's controller assignments; after
 * that, each frame it hands any unassigned controller that presses a button to the first free
 * PF_ControlMappingPlayer. It also owns the saved profile name list and a parallel list of
 * per-name taken flags, saving names through ES2 and pushing changes to the mappers. The back
 * button is enabled for all players on entry, and players are removed from it or added back as
 * they start and stop mapping.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class PF_ControlMappingMenu : MenuBase {

    public PF_ControlMappingPlayer[] mappers;

    private Player activePlayer;

    public HoldButton backButton;

    public static PF_ControlMappingMenu instance;
    List<string> profileNames = new List<string>();
    /// <summary>
    /// Parallel to profileNames: entry i tells whether name i is in use, and adding, deleting and
    /// reloading keep both lists the same length.
    /// </summary>
    List<bool> nameTaken = new List<bool>();

    private ControllerOptions selectedController;
    int selectedNameIndex; //The index of the name that is being selected. This is used when returning the index from the onscreen keyboard.

    private Mode mode;

    # region Singleton Properties

    public List<string> ProfileNames
    {
        get
        {
            return profileNames;
        }

    }

    public List<bool> NameTaken
    {
        get
        {
            return nameTaken;
        }
    }

    #endregion

    void Awake()
    {
        instance = this;
        base.Awake();
    }

    void Update()
    {
        AssignJoysticksToPlayers();
    }

    public override void Enter()
    {
        base.Enter();
        mode = Mode.PROFILE_SELECTION;

        // If there's a save file then load it
        if (ES2.Exists(GameManager.GetProfilesFilePath() + "?tag=Names"))
        {
            // Names are read from the profiles file under the Names tag; if that file is missing,
            // the list keeps its current contents.
            profileNames = new List<string>(ES2.LoadArray<string>(GameManager.GetProfilesFilePath() + "?tag=Names", GameManager.Settings));
        }

        // Clears AutoAssigns for controllers and keyboards
        foreach (var player in ReInput.players.GetPlayers(false))
        {
            player.controllers.ClearAllControllers();
            player.controllers.hasKeyboard = false;
        }
        ReInput.players.SystemPlayer.controllers.ClearAllControllers();

        // Set how all names are taken
        if (profileNames != null)
        {
            // Each loaded name starts as not taken, one flag per name.
            nameTaken.Clear();
            foreach (var name in profileNames)
            {
                nameTaken.Add(false);
            }
        }

        for (int i = 0; i < mappers.Length; i++)
        {

            mappers[i].SetDisplayState(PF_ControlMappingPlayer.DisplayState.PRESS_ANY_KEY);
            mappers[i].Setup(this);
        }
        backButton.EnableAllPlayers();
    }

    void AssignJoysticksToPlayers()
    {
        foreach (var j in ReInput.controllers.Controllers)
        {
            // Only controllers that no player owns are considered, and the mouse is excluded.
            if ((!ReInput.controllers.IsControllerAssigned(j.type, j.id)) && j.type != ControllerType.Mouse)
            {
                //Check if the controller is pressed on any button
                if (j.GetAnyButtonDown())
                {
                    PF_ControlMappingPlayer mapper = FindPlayerWithoutJoystick();
                    if (mapper == null)
                    {
                        // When no mapper slot is free, scanning stops for this frame and the
                        // remaining controllers are not checked.
                        return;
                    }
                    mapper.AddController(j);
                    AudioManager.PlayOneShot2D(PF_SoundBank.instance.playerJoined);
                }
            }
        }
    }

    public override void ChangeSelected(int s)
    {
        // Navigation reaches the base menu only in CONTROLLER_SELECTION; the other modes ignore
        // it.
        switch (mode)
        {
            case Mode.PROFILE_SELECTION:
                break;
            case Mode.CONTROLLER_SELECTION:
                base.ChangeSelected(s);
                break;
            default:
                break;
        }
    }

    public override void OptionSelected(int option)
    {
        // Option 0 picks a controller and option 1 the keyboard; any other value keeps the
        // previous choice.
        switch (option)
        {
            case 0:
                selectedController = ControllerOptions.CONTROLLER;
                break;
            case 1:
                selectedController = ControllerOptions.KEYBOARD;
                break;
        }
    }

    public void ReturnToMenu()
    {
        Exit();
        PF_OptionsMenu.instance.Enter();
    }

    private PF_ControlMappingPlayer FindPlayerWithoutJoystick()
    {
        for (int i = 0; i < mappers.Length; i++)
        {
            // A slot counts as free when the mapper's player has no joystick and players[i] has no
            // keyboard.
            if (mappers[i].Player.controllers.joystickCount <= 0 && !players[i].controllers.hasKeyboard)
            {
                return mappers[i];
            }
        }
        return null;
    }

    public void PlayerStartedMapping(Player p)
    {
        backButton.RemovePlayer(p);
    }

    public void PlayerStoppedMapping(Player p)
    {
        backButton.AddPlayer(p);
    }

    public void AddName(string s)
    {
        profileNames.Add(s);
        // A newly added name starts as taken; unlike NameSelected and DeleteName, this does not
        // notify the mappers.
        NameTaken.Add(true);
        ES2.Save(profileNames.ToArray(), GameManager.GetProfilesFilePath() + "?tag=Names", GameManager.Settings);
    }

    public void DeleteName(string s)
    {
        // The index is read before removal so the matching taken flag goes too; for a name not in
        // the list, IndexOf gives -1 and RemoveAt throws ArgumentOutOfRangeException.
        int index = ProfileNames.IndexOf(s);
        ProfileNames.Remove(s);
        NameTaken.RemoveAt(index);
        ES2.Save(profileNames.ToArray(), GameManager.GetProfilesFilePath() + "?tag=Names", GameManager.Settings);
        for (int i = 0; i < mappers.Length; i++) {
            mappers[i].UpdateNames(ProfileNames.ToArray(), NameTaken.ToArray());
        }
    }

    public void NameSelected(int index, bool s)
    {
        // The flag is changed in place, then every mapper gets a fresh copy of all flags.
        nameTaken[index] = s;
        foreach (var item in mappers)
        {
            item.UpdateTaken(nameTaken.ToArray());
        }
    }

    enum Mode
    {
        PROFILE_SELECTION,
        CONTROLLER_SELECTION,
        INPUT_MAPPING
    }

    enum ControllerOptions
    {
        CONTROLLER,
        KEYBOARD
    }
}
