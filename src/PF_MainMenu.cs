/*
 * Drives the title screen. Each frame it reads every Rewired player's stick and Submit button,
 * turns the stick into a compass direction, and walks a grid of SquareNode cells whose neighbors
 * decide where the cursor can go. The selected node's PF_MainMenuButton supplies the MenuOptions
 * value that OptionSelected acts on, and every choice but EXIT calls Exit before entering the next
 * menu. An idle timer, reset by keys, stick movement, selection changes and Enter, starts the
 * attract demo when it runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class PF_MainMenu : MenuBase
{

    public string gameSetupScene = "PF_PreGameSetup";

    public enum MenuOptions
    {
        PLAY,
        HOW_TO_PLAY,
        OPTIONS,
        WANT_MORE,
        EXIT
    }

    /// <summary>
    /// Seconds without input before the attract demo starts.
    /// </summary>
    public float delayForAttract = 10.0f;

    public static PF_MainMenu instance;
    private SquareNode.Adjacency inputDirection;
    public SquareNode selectedNode;
    public Button selectedButton;

    public GameObject logo;
    public GameObject mainMenuObjects;
    public GameObject conventionOptions;
    public PF_GameSetupUI gameSetupUI;
    public PF_HowToPlayMenu howToMenu;
    public PF_HowToPlayMenu wantMoreMenu;
    public PF_HowToPlayMenu characterBioMenu;
    public PF_StageSelectUI stageSelectUI;
    public SquareNode[] nodes;
    public PF_HowToPlayOptions howToOptions;
    private float attractTimer;
    private bool attractTrailer;

    /// <summary>
    /// Read through the static PlayerOneController, which goes through instance, so Awake must have
    /// run first.
    /// </summary>
    private int playerOneController;
    public static int PlayerOneController
    {
        get
        {
            return instance.playerOneController;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Menus reached through their static instances are switched off before Enter, and Enter
        // hides the menus this class references, so the title screen starts as the only visible
        // menu.
        PF_OptionsMenu.instance.gameObject.SetActive(false);
        PF_PlayMenu.instance.gameObject.SetActive(false);
        PF_GameModeOptionsUI.instance.gameObject.SetActive(false);
        Enter();
        base.Start();
        // Selection starts on the first option's button, and the cursor is placed on selectedNode
        // as set on the component.
        selectedButton = optionObjects[0].GetComponent<Button>();
        UpdateCursor(selectedNode);
        GameManager.ClearTransferData();
    }

    private void Update()
    {
        UpdateRealTimeDelta();
        ReceiveInput();

        // Any key restarts the idle countdown. Once the countdown reaches zero it stops, so
        // StartDemo is called only once until something resets the timer.
        if(Input.anyKey)
        {
            attractTimer = delayForAttract;
        }

        if(attractTimer > 0)
        {
            attractTimer -= Time.deltaTime;

            if(attractTimer <= 0)
            {
                GameManager.StartDemo(true);
            }
        }
    }

    /// <summary>
    /// Removes itself from the video player's end event, so it runs at most once per subscription.
    /// </summary>
    private void TrailerCallback(UnityEngine.Video.VideoPlayer vp)
    {
        GameManager.VideoPlayer.loopPointReached -= TrailerCallback;
    }

    public override void ReceiveInput()
    {
        float horizontal = 0;
        float vertical = 0;
        // Each player's axis overwrites the previous nonzero one, so when several players push a
        // stick the last one in the list wins.
        foreach (Player player in ReInput.players.GetPlayers(false))
        {
            if(player.GetAxis("Horizontal") != 0)
            {
                horizontal = player.GetAxis("Horizontal");
            }

            if(player.GetAxis("Vertical") != 0)
            {
                vertical = player.GetAxis("Vertical");
            }

            if (player.GetButtonDown("Submit"))
            {
                OptionSelected();
            }
        }

        // There is a dead zone of 0.2 on both axes. Past it, the larger axis picks the direction;
        // for example, horizontal -0.6 and vertical 0.3 gives WEST.
        if (Mathf.Abs(horizontal) <= .2f && Mathf.Abs(vertical) <= .2f)
        {
            inputDirection = SquareNode.Adjacency.NONE;
        }
        else if (Mathf.Abs(horizontal) > Mathf.Abs(vertical))
        {
            if (horizontal < -.2f)
            {
                inputDirection = SquareNode.Adjacency.WEST;
            }
            else if (horizontal > .2f)
            {
                inputDirection = SquareNode.Adjacency.EAST;
            }

            attractTimer = delayForAttract;
        }
        else
        {
            if (vertical < -.2f)
            {
                inputDirection = SquareNode.Adjacency.SOUTH;
            }
            else if (vertical > .2f)
            {
                inputDirection = SquareNode.Adjacency.NORTH;
            }

            attractTimer = delayForAttract;
        }

        // Held-direction repeat: a release sets changeTimer to 0, so the first frame of a push
        // moves at once. After that the cursor moves once per changeDelay seconds while the stick
        // is held.
        if (inputDirection != SquareNode.Adjacency.NONE)
        {
            changeTimer -= Time.deltaTime;

            if (changeTimer <= 0)
            {
                changeTimer = changeDelay;
                MoveCursor(inputDirection);
            }
        }

        if (inputDirection == SquareNode.Adjacency.NONE)
        {
            changeTimer = 0;
        }
    }

    /// <summary>
    /// neighbors is indexed by the Adjacency value; a null entry marks the grid's edge and leaves
    /// the selection unchanged.
    /// </summary>
    private void MoveCursor(SquareNode.Adjacency direction)
    {
        if (selectedNode.neighbors[(int)direction] != null)
        {
            ChangeSelected(selectedNode.neighbors[(int)direction]);
        }
    }

    /// <summary>
    /// Reparents the cursor into the node's content without keeping its world position and zeroes
    /// sizeDelta, so its rect comes only from its anchors inside the new parent.
    /// </summary>
    private void UpdateCursor(SquareNode node)
    {
        cursor.GetComponent<RectTransform>().SetParent(node.content.transform, false);
        cursor.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
    }

    public override void Enter()
    {
        GameManager.PlaySoundTrack(PF_SoundBank.instance.titleMusic, false);
        logo.SetActive(true);
        gameObject.SetActive(true);
        gameSetupUI.gameObject.SetActive(false);
        howToMenu.gameObject.SetActive(false);
        wantMoreMenu.gameObject.SetActive(false);
        howToOptions.gameObject.SetActive(false);
        stageSelectUI.gameObject.SetActive(false);
        characterBioMenu.gameObject.SetActive(false);
        PF_ControlMappingMenu.instance.gameObject.SetActive(false);
        // Controllers are reset and the idle countdown restarted every time the title screen is
        // shown.
        PF_InputManager.ResetControllers();
        attractTimer = delayForAttract;
    }

    public override void Exit()
    {
        logo.SetActive(false);
        base.Exit();
    }

    /// <summary>
    /// Maps an index to a node, which is how PF_MainMenuButton hover events reach this menu; s must
    /// be a valid index into nodes.
    /// </summary>
    public override void ChangeSelected(int s)
    {
        ChangeSelected(nodes[s]);
    }

    private void ChangeSelected(SquareNode node)
    {
        if (selectedNode != node)
            AudioManager.PlayOneShot2D(moveCursorSound);

        attractTimer = delayForAttract;

        selectedNode = node;

        selectedButton = selectedNode.content.GetComponent<Button>();
        // curSelection comes from the button's buttonValue rather than the node's position in
        // nodes, so the button decides which MenuOptions case runs.
        curSelection = selectedButton.GetComponent<PF_MainMenuButton>().buttonValue;
        UpdateCursor(selectedNode);
    }

    /// <summary>
    /// The passed component is not used; the highlighted button's stored value decides the action.
    /// </summary>
    public override void OptionSelected(MonoBehaviour comp)
    {
        if(selectedButton != null)
        {
            OptionSelected(curSelection);
        }
    }

    public override void OptionSelected(int option)
    {
        switch (option)
        {
            default:
                break;

            case (int)MenuOptions.PLAY:
                Exit();
                PF_PlayMenu.instance.Enter();
                break;

            case (int)MenuOptions.HOW_TO_PLAY:
                Exit();
                howToOptions.Enter();
                break;

            case (int)MenuOptions.OPTIONS:
                Exit();
                PF_OptionsMenu.instance.Enter();
                break;

            case (int)MenuOptions.WANT_MORE:
                Exit();
                wantMoreMenu.Enter();
                break;

            // Quits without calling Exit first.
            case (int)MenuOptions.EXIT:
                Application.Quit();
                break;
        }
    }
}
