/*
 * Runs the stage-select menu. Each frame it reads input from every human player, moves the preview
 * material's split and texture offset back and forth, and puts the cursor on the selected node of
 * the child SquareGraph. Enter starts on the first node, sizes the per-player input arrays from
 * the setup screen's player count, and sets rules and gimmick visibility before it draws the stage
 * info. Cursor moves go through SelectNode, which keeps curSelection and the labels in step.
 * Confirming writes the stage and gimmick flag to GameManager.TransferData and loads the gameplay
 * scene; stageSelected makes this happen only once. Update depends on the arrays and node that
 * Enter sets up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Rewired;
using I2.Loc;
using TMPro;


public class PF_StageSelectUI : MenuBase {

	/// <summary>
	/// The split moves between 1 - splitBounds and splitBounds, which is 0.2 to 0.8 with the
	/// defaults; the offset moves between -offsetBounds and offsetBounds.
	/// </summary>
	public float splitSpeed = 0.5f;
	public float splitBounds = 0.8f;
	public float offsetSpeed = 0.1f;
	public float offsetBounds = 0.2f;
	/// <summary>
	/// Holds +1 or -1 as the current direction of each animation; Update flips the sign when a
	/// bound is passed.
	/// </summary>
	private float splitSpeedMod = 1.0f;
	private float offsetSpeedMod = 1.0f;
	
	public TextMeshProUGUI levelNameLabel;
	public Image stagePreviewImage;
	[SerializeField]
	public TextMeshProUGUI gimmickTitle;
	public TextMeshProUGUI descriptionLabel;
	public PF_CharacterSelectCursor stageSelectCursor;
	public TextMeshProUGUI startGameLabel;
	public TextMeshProUGUI modeTitle;
	public GameObject modeObject;


	private SquareGraph stageGraph;
	private SquareNode selectedNode;
	public SquareNode[] nodes;

	// Input Variables
	private SquareNode.Adjacency[] inputDirection;
	/// <summary>
	/// Per-player countdown before the next repeated cursor step. It is set to zero on release, so
	/// a fresh push moves the cursor at once.
	/// </summary>
	protected float[] playerInputTimer;
	private const float CHANGE_DELAY = 0.25f;
	public AudioClip invalidSelectionSound;

	public float currentSplit;
	public float currentOffset;

	private bool gimmickMode = false;

	public static PF_StageSelectUI instance;

	private PF_GameRulesUI rules;
 
	void Awake() {
		instance = this;
		rules = GetComponentInChildren<PF_GameRulesUI>();
		stageGraph = GetComponentInChildren<SquareGraph>();
		base.Awake();
    }

	void Update() {
		for (int i = 0; i < PF_GameSetupUI.instance.numHumanPlayers; ++i) {
			ReceiveInput(i);
		}

		// At 60 fps with splitSpeed 0.5, the split changes by about 0.0083 per frame until it
		// passes a bound.
		currentSplit += (splitSpeedMod * splitSpeed * Time.deltaTime);
		currentOffset += (offsetSpeedMod * offsetSpeed * Time.deltaTime);

		// The direction flips only when moving toward the bound just crossed, so a value that
		// overshoots turns back instead of sticking.
		if (currentSplit > splitBounds && splitSpeedMod > 0)
			splitSpeedMod = -1f;
		else if (currentSplit < 1-splitBounds && splitSpeedMod < 0)
			splitSpeedMod = 1f;

		if (currentOffset >= offsetBounds && offsetSpeedMod > 0)
			offsetSpeedMod = -1f;
		else if (currentOffset <= -offsetBounds && offsetSpeedMod < 0)
			offsetSpeedMod = 1f;

		// materialForRendering is the material the Image actually draws with, so the shader
		// properties reach the visible preview.
		stagePreviewImage.materialForRendering.SetFloat("_Split", currentSplit);
		stagePreviewImage.materialForRendering.SetTextureOffset("_Tex1", new Vector2(currentOffset, 0));

		// The cursor is moved to the node again every frame.
		stageSelectCursor.SelectNode(selectedNode);
	}

	private int[] playerControlAssignments;

	public override void Enter() {
		gameObject.SetActive(true);
		// Sound fields left unassigned fall back to the shared sound bank.
		if (!moveCursorSound) {
			moveCursorSound = PF_SoundBank.MenuCycle;
		}
		if (!chooseSelectionSound) {
			chooseSelectionSound = PF_SoundBank.OptionConfirmed;
		}
		if (!invalidSelectionSound) {
			invalidSelectionSound = PF_SoundBank.instance.invalidSelection;
		}
		startGameLabel.gameObject.SetActive(false);
		// Clears the one-shot start guard so the stage can be chosen again after coming back to
		// this menu.
		stageSelected = false;
		playerControlAssignments = PF_GameSetupUI.instance.PlayerControlAssignments;
		// The menu always opens on the graph's first node. Its buttonValue is the index that
		// SelectStage looks up in nodes.
		selectedNode = stageGraph.nodes[0];
		curSelection = selectedNode.GetComponent<PF_MainMenuButton>().buttonValue;
		stageSelectCursor.SelectNode(selectedNode);
		// One slot per human player, indexed by the player slot that ReceiveInput uses.
		inputDirection = new SquareNode.Adjacency[PF_GameSetupUI.instance.numHumanPlayers];
		playerInputTimer = new float[PF_GameSetupUI.instance.numHumanPlayers];

		// Hiding the rules panel also turns off the Options shortcut, because OpenGameRules checks
		// whether it is active.
		if (GameManager.CanAlterRules()) {
			rules.UpdateValues();
		} else {
			rules.gameObject.SetActive(false);
		}

		gimmickEnabled = GameManager.CanUseGimmick();
		modeObject.SetActive(gimmickEnabled);
		if (!gimmickEnabled) {
			gimmickMode = false;
		}
		UpdateGimmickModeUI();
		// Drawn after the variant state is settled; this also narrows the mode toggle to the first
		// stage's own support.
		UpdateStageInfo(selectedNode.GetComponent<PF_StageSelectButton>());
	}

	public override void Exit() {
		gameObject.SetActive(false);
	}

	void OpenGameRules() {
		if (!rules.gameObject.activeSelf) {
			return;
		}
		// ReturnMenu tells the options screen which menu to reopen when it closes.
		PF_GameModeOptionsUI.instance.ReturnMenu = this;
		PF_GameModeOptionsUI.instance.Enter();
		Exit();
	}

	void MoveCursor(SquareNode.Adjacency direction) {
		// neighbors is indexed by the Adjacency enum's numeric value.
		SelectNode(selectedNode.neighbors[(int)direction]);
	}
	
	void SelectNode(SquareNode n) {
		selectedNode = n;
		// curSelection must stay equal to the selected button's value, because the Submit path
		// uses it as the stage index.
		curSelection = n.GetComponent<PF_MainMenuButton>().buttonValue;

		stageSelectCursor.SelectNode(selectedNode);
		UpdateStageInfo(selectedNode.GetComponent<PF_StageSelectButton>());
	}

	void SelectHighlightedStage() {
		SelectStage(curSelection);
	}

	private bool stageSelected = false;

	/// <summary>
	/// Guarded by stageSelected, so extra Submit presses or clicks during the scene load do
	/// nothing.
	/// </summary>
	void SelectStage(int index) {
		if (stageSelected) {
			return;
		}

		if (nodes[index].GetComponent<PF_StageSelectButton>().type != PF_Environment.EnvironmentType.TODO) {
			GameManager.TransferData["SelectedStage"] = (int)selectedNode.GetComponent<PF_StageSelectButton>().type;
		} else {
			// The RANDOM entry picks an integer from 0 to 4, since the upper bound of the int
			// overload of Random.Range is exclusive.
			GameManager.TransferData["SelectedStage"] = Random.Range(0, 5);
		}
		GameManager.TransferData["Gimmick"] = gimmickMode;
		startGameLabel.gameObject.SetActive(true);
		startGameLabel.text = "Starting Game!!";
		AudioManager.PlayOneShot2D(chooseSelectionSound, true);
		// The GameManager's AudioSource is muted before the scene load begins.
		GameManager.instance.GetComponent<AudioSource>().volume = 0;
		GameManager.LoadLevelNetworked("PF_Gameplay");
		stageSelected = true;
	}

	public void BackOutOfMenu() {
		// Once a stage is selected the level is loading, so the menu stays.
		if (stageSelected) {
			return;
		}
		Exit();
		PF_GameSetupUI.instance.Enter();
		PF_GameSetupUI.instance.ShowStartGameLabel(true);
	}

	/// <summary>
	/// Three cases: RANDOM shows fixed text and no gimmick title. A real stage shows either its
	/// gimmick title and description or its normal description, depending on gimmickMode.
	/// </summary>
	private void UpdateStageInfo(PF_StageSelectButton button) {
		if (button.type == PF_Environment.EnvironmentType.TODO) {
			levelNameLabel.text = "RANDOM";
			descriptionLabel.text = "HEAD TO PLACES UNKNOWN!";
			gimmickTitle.text = "";
		} else {
			levelNameLabel.text = PF_EnvironmentManager.GetEnvironmentDisplayName(button.type);
			if (gimmickMode) {
				descriptionLabel.text = PF_EnvironmentManager.GetEnvironmentGimmickDescription(button.type);
				gimmickTitle.text = PF_EnvironmentManager.GetEnvironmentGimmickTitle(button.type);
			} else {
				descriptionLabel.text = PF_EnvironmentManager.GetEnvironmentDescription(button.type);
				gimmickTitle.text = "";
			}
		}
		stagePreviewImage.sprite = button.previewSprite;
		stagePreviewImage.material = button.previewMaterial;

		// The mode toggle is visible only when gimmicks are allowed and this stage supports one.
		modeObject.SetActive(gimmickEnabled && button.gimmickAvailable);
	}

	/// <summary>
	/// Each player is handled on their own, so any player can move the cursor or confirm.
	/// </summary>
	void ReceiveInput(int playerSlot) {
		Player player = players[playerSlot];
		float hDir = player.GetAxis("Horizontal");
		float vDir = player.GetAxis("Vertical");
 		// Both axes inside 0.01 count as no input. Otherwise the larger axis wins, and a tie goes
 		// to vertical: h=0.5, v=0.5 gives NORTH.
 		if (Mathf.Abs(hDir) < 0.01f && Mathf.Abs(vDir) < 0.01f) {
			inputDirection[playerSlot] = SquareNode.Adjacency.NONE;
		} else if (Mathf.Abs(hDir) > Mathf.Abs(vDir)) {
			if (hDir < 0) {
				inputDirection[playerSlot] = SquareNode.Adjacency.WEST;
			}
			else if (hDir > 0) {
				inputDirection[playerSlot] = SquareNode.Adjacency.EAST;
			}
		}
		else {
			if (vDir < 0) {
				inputDirection[playerSlot] = SquareNode.Adjacency.SOUTH;
			}
			else if (vDir > 0) {
				inputDirection[playerSlot] = SquareNode.Adjacency.NORTH;
			}
		}

		if (inputDirection[playerSlot] != SquareNode.Adjacency.NONE) {
			playerInputTimer[playerSlot] -= Time.deltaTime;
			// The first frame of a push takes a zero timer below zero and moves at once. Holding
			// the stick then repeats every 0.25 s.
			if (playerInputTimer[playerSlot] <= 0) {
				playerInputTimer[playerSlot] = CHANGE_DELAY;
				MoveCursor(inputDirection[playerSlot]);
				AudioManager.PlayOneShot2D(moveCursorSound, true);
			}
		}
		else {
			playerInputTimer[playerSlot] = 0;
		}

		if (player.GetButtonDown("Submit")) {
			SelectHighlightedStage();
		}

		// SwapPalette is ignored on stages that don't support the gimmick.
		if (gimmickEnabled && selectedNode.GetComponent<PF_StageSelectButton>().gimmickAvailable && player.GetButtonDown("SwapPalette")) {
			ChangeGimmickMode();
		}
		
		if (player.GetButtonDown("Back")) {
			BackOutOfMenu();
		}

		if (player.GetButtonDown("Options")) {
			OpenGameRules();
		}
	}

	/// <summary>
	/// s is an index into nodes, the same index space as buttonValue.
	/// </summary>
	public override void ChangeSelected(int s) {
		SelectNode(nodes[s]);
	}

	public override void OptionSelected(int option) {
		SelectStage(option);
	}

	private bool gimmickEnabled;

	private void ChangeGimmickMode() {
		gimmickMode = !gimmickMode;
		AudioManager.PlayOneShot(moveCursorSound, true, false);
		UpdateGimmickModeUI();
		// The stage text is redrawn so the description matches the new mode.
		UpdateStageInfo(selectedNode.GetComponent<PF_StageSelectButton>());
		AudioManager.PlayOneShot2D(PF_SoundBank.instance.blockSwap, true);
	}

	private void UpdateGimmickModeUI() {
		// The mode label comes from the localization terms UI_GIMMICK and UI_STANDARD.
		modeTitle.text = gimmickMode
			? LocalizationManager.GetTranslation("UI_GIMMICK")
			: LocalizationManager.GetTranslation("UI_STANDARD");
	}
}
