/*
 * Remaps a player's Attack, Swap, Hype and CancelSwap buttons with Rewired's InputMapper, inside a
 * cursor menu built on MenuBase. Show loads the named profile for playerSlot, takes the player's
 * last active controller and fills the labels from its "Default" map. Choosing a mapping row
 * starts the mapper on that action. The mapped or timed-out event then restores the row's label
 * and ends listening one frame later. Reset and Confirm both write the current maps back to the
 * profile store. While mapperListening is true, menu input is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using TMPro;
using Rewired.Utils;
using UnityEngine.UI;

public class PF_ControlMappingUI : MenuBase
{
    /// <summary>
    /// MAX equals the number of mappable actions (4) and marks the end of the chained all-inputs
    /// mapping.
    /// </summary>
    public enum InputState
    {
        ATTACK,
        SWAP,
        HYPE,
        CANCEL_SWAP,
        MAX
    };

    /// <summary>
    /// The first four values line up with actionNames and buttonLabels, so any option below RESET
    /// is a mapping row.
    /// </summary>
    public enum Options
    {
        ATTACK,
        SWAP,
        HYPE,
        CANCEL_SWAP,
        RESET,
        CONFIRM
    }

    public delegate void MappingCallback();

    public TextMeshProUGUI[] buttonLabels;
    public TextMeshProUGUI controllerType;
    public TextMeshProUGUI inputInstructions;
    public Image timeoutFill;
    public GameObject controlGroup;

    public int playerSlot;

    Controller controller;
    InputMapper mapper;
    InputMapper.Context context;

    /// <summary>
    /// Seconds to wait between steps of the chained mapping, and before exiting after the last one.
    /// </summary>
    private const float DELAY_FOR_NEXT_INPUT = 2;
    /// <summary>
    /// For this many seconds after a successful mapping, OptionSelected returns early.
    /// </summary>
    private float inputBuffer = 0.1f;
    float bufferTimer;

    private PF_ControlMappingMenu parentMenu;

    private string playerName;

    bool mapperListening;

    public MappingCallback mappingComplete;

    public GameObject[] displayPanels;
    
    /// <summary>
    /// Both arrays are indexed by the same action index as Options and buttonLabels.
    /// </summary>
    private string[] actionNames = new string[] { "Attack", "Swap", "Hype", "CancelSwap" };
    private string[] actionDisplayNames = new string[] { "Attack", "Swap Blocks", "Hype Mode", "Cancel Swap" };

    public InputAction[] actions;

    ControllerMap backupMap;

    public string PlayerName
    {
        set
        {
            playerName = value;
        }
    }

    public GameObject exitTarget;
    public string exitMessage;
    public string confirmMessage;

    private void Awake()
    {
        // The inherited players list holds only this slot's player, and input is always read from
        // players[0].
        players = new List<Player>();
        players.Add(ReInput.players.GetPlayer(playerSlot));

        context = new InputMapper.Context();
        mapper = new InputMapper();
        // The mapper listens for 5 seconds; with conflict checking off, a button already bound to
        // another action is accepted as it is.
        mapper.options.timeout = 5f;
        mapper.options.checkForConflicts = false;
        mapper.TimedOutEvent += Mapper_TimedOutEvent;
        mapper.InputMappedEvent += Mapper_InputMappedEvent;
    }
    void Update()
    {
        if (controlGroup.activeSelf)
        {
            // The fill rises from 0 to 1 as time runs out; for example, 2 s left of 5 gives 0.6.
            timeoutFill.fillAmount = 1 - (mapper.timeRemaining / mapper.options.timeout);
        }

        if(bufferTimer > 0)
        {
            bufferTimer -= Time.deltaTime;
        }

        // The cursor is moved and resized onto the current option every frame, not only in
        // ChangeSelected.
        cursor.transform.position = optionObjects[curSelection].transform.position;
        RectTransform cursorRect = cursor.GetComponent<RectTransform>();
        if(cursorRect != null)
        {
            cursorRect.sizeDelta = optionObjects[curSelection].GetComponent<RectTransform>().sizeDelta;
        }
        ReceiveInput();
    }

    public override void ReceiveInput()
    {
        // While the mapper is listening, neither base menu input nor Back is processed.
        if (!mapperListening)
        {
            base.ReceiveInput();

            if (players[0].GetButtonDown("Back"))
            {
                BackPressed();
            }
        }
    }

    public override void OptionSelected(int option)
    {
        if (bufferTimer > 0) return;

        if (option < (int)Options.RESET) // Mapping options
        {
            // The control group is placed over the chosen row, and that row's label stays hidden
            // until the mapping succeeds or times out.
            controlGroup.SetActive(true);
            controlGroup.transform.position = optionObjects[option].transform.position;
            buttonLabels[curSelection].gameObject.SetActive(false);
            GetInput(option);
        }
        else if (option == (int)Options.RESET) // Reset to default option
        {
            ResetToDefault();
            // The defaults are saved straight away, so they persist in the profile.
            SaveToProfile(playerName);
        }
        else if (option == (int)Options.CONFIRM) // Confirmed option
        {
			SaveToProfile(playerName);
			if (exitTarget != null && !string.IsNullOrEmpty(confirmMessage))
			{
				exitTarget.SendMessage(confirmMessage);
			}
		}
    }

    public override void ChangeSelected(int s)
    {
        if (s != curSelection)
        {
            AudioManager.PlayOneShot2D(moveCursorSound, true);
        }
        curSelection = s;

        if (cursor == null) return;

        if (cursor && optionObjects.Length != 0 && (curSelection < optionObjects.Length) && (curSelection >= 0))
        {
            cursor.transform.position = optionObjects[curSelection].transform.position;
        }
        RectTransform cursorRect = cursor.GetComponent<RectTransform>();
        if (cursorRect != null)
        {
            cursorRect.sizeDelta = optionObjects[s].GetComponent<RectTransform>().sizeDelta;
        }
    }

    #region Mapper Events
    // When an input is successfuly mapped
    private void Mapper_InputMappedEvent(InputMapper.InputMappedEventData obj)
    {
        // A joystick shows the element name; a keyboard shows the key code.
        buttonLabels[curSelection].gameObject.SetActive(true);
        if (controller.type == ControllerType.Joystick)
        {
            buttonLabels[curSelection].text = obj.actionElementMap.elementIdentifierName;
        }
        else if (controller.type == ControllerType.Keyboard)
        {
            buttonLabels[curSelection].text = obj.actionElementMap.keyboardKeyCode.ToString();
        }

        controlGroup.SetActive(false);
        // Listening is cleared at the end of the frame, and the short buffer then blocks an
        // immediate reselect.
        bufferTimer = inputBuffer;
        StartCoroutine(MapperExit());
    }

    // For mapping all controls
    private void Mapper_InputMappedEvent_AllInputs(InputMapper.InputMappedEventData obj)
    {
        // Advances to the next action; after the fourth it waits DELAY_FOR_NEXT_INPUT and exits,
        // otherwise it waits and maps the next one.
        curSelection++;

        if (curSelection >= (int)InputState.MAX)
        {
            StartCoroutine(DelayForExit());
        }
        else
        {
            StartCoroutine(DelayForNextInput());
        }
    }

    private IEnumerator DelayForNextInput()
    {
        yield return new WaitForSeconds(DELAY_FOR_NEXT_INPUT);
        GetInput(curSelection);
    }

    private IEnumerator DelayForExit()
    {
        yield return new WaitForSeconds(DELAY_FOR_NEXT_INPUT);
        Exit();
    }

    private void Mapper_TimedOutEvent(InputMapper.TimedOutEventData obj)
    {
        buttonLabels[curSelection].gameObject.SetActive(true);
        controlGroup.SetActive(false);
        StartCoroutine(MapperExit());
    }

    private IEnumerator MapperExit()
    {
        // mapperListening stays true until the frame ends, so this frame's Update still skips menu
        // input.
        yield return new WaitForEndOfFrame();
        mapperListening = false;
    }
    #endregion

    public void Show(string name)
    {
        (ReInput.userDataStore as Rewired.Data.UserDataStore_Profile).LoadPlayer(playerSlot, name);
        Show();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        cursor.SetActive(true);
        ChangeSelected(0);

        controller = players[0].controllers.GetLastActiveController();
        SetupController(controller);
    }

    public override void Exit()
    {
        gameObject.SetActive(false);
        // Notifies the owner, if one is registered, each time the panel closes, whether by Confirm
        // or by Back.
        if (mappingComplete != null) mappingComplete();
    }

    public void StartMapping()
    {
        GetInput((int)Options.ATTACK);
    }

    void GetInput(int index)
    {
        curSelection = index;
        context.actionName = actionNames[index];
        // Uses the "Default" category and layout, and replaces the first button map for the
        // action, so only one binding per action changes.
        context.controllerMap = players[0].controllers.maps.GetMap(controller, "Default", "Default");
        context.actionElementMapToReplace = context.controllerMap.GetFirstButtonMapWithAction(actionNames[index]);

        inputInstructions.text = "Press " + actionDisplayNames[index];
        timeoutFill.fillAmount = 0;
        mapperListening = true;
        mapper.Start(context);
    }

    void SetupController(Controller c)
    {
        // Setup the control mapping gui with the current controller
        if (c.type == ControllerType.Joystick) // Joystick
        {
            SetupJoystick();
        }
        else if (c.type == ControllerType.Keyboard)
        {
            SetupKeyboard();
        }
    }

    void SetupJoystick()
    {
        // Set controller text
        controllerType.text = "JOYSTICK";

        ControllerMap map = players[0].controllers.maps.GetMap(controller, "Default", "Default");
        for (int i = 0; i < actionNames.Length; i++)
        {
            // Each label shows the first button bound to its action in the Default map.
            buttonLabels[i].text = map.GetFirstButtonMapWithAction(actionNames[i]).elementIdentifierName;
        }
    }

    void SetupKeyboard()
    {
        // Set controller text
        controllerType.text = "KEYBOARD";

        ControllerMap map = players[0].controllers.maps.GetMap(controller, "Default", "Default");
        for (int i = 0; i < actionNames.Length; i++)
        {
            buttonLabels[i].text = map.GetFirstButtonMapWithAction(actionNames[i]).keyboardKeyCode.ToString();
        }
    }

    public void Setup(PF_ControlMappingMenu parent)
    {
        parentMenu = parent;
    }

    void ResetToDefault()
    {
        // Restores Rewired's default maps for this controller type, then redraws the labels from
        // them.
        players[0].controllers.maps.LoadDefaultMaps(controller.type);
        inputInstructions.text = "Controls Set to Default";
        controlGroup.SetActive(false);
        SetupController(controller);
    }

    void SaveToProfile(string profile)
    {
        (ReInput.userDataStore as Rewired.Data.UserDataStore_Profile).SavePlayer(playerSlot, profile);
    }

    public void BackPressed()
    {
		// Back closes without saving, so remaps made since the last Reset or Confirm stay only in
		// memory.
		Exit();
		if (exitTarget != null && !string.IsNullOrEmpty(exitMessage))
		{
			exitTarget.SendMessage(exitMessage);
		}
	}

    void OnDisable()
    {
        // The shared cursor is hidden together with this panel.
        cursor.SetActive(false);
    }
}
