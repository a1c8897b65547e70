/*
 * Mode-selection menu. Moving the cursor fills the description, player-count label and player
 * icons from arrays indexed by MenuOptions. Choosing a mode stores its name in GameManager, sets
 * Photon offline mode, hides this menu and opens game setup; ONLINE instead connects through
 * PF_NetworkManager. Back from any player returns to PF_MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using TMPro;

public class PF_PlayMenu : MenuBase {
	/// <summary>
	/// Indexed by MenuOptions: VERSUS 2, TAG_TEAM 4, the rest 1. ChangeSelected reads it for both
	/// the label and the icon count.
	/// </summary>
	public int[] numberOfPlayers = {2, 1, 1, 1, 1, 4};
	public bool[] availableInDemo = {true, false, false, true, false};
	public static PF_PlayMenu instance;
	[Multiline]
	public string[] modeDescriptions;
	public float sfxSoundDelay = 0.5f;

	public float volumeChangeDelay = 0.5f;

	public string gameSetupScene = "PF_PreGameSetup";


	public enum MenuOptions { VERSUS, SURVIVAL, TARGET, PRACTICE, ONLINE, TAG_TEAM };


	public GameObject[] playerImages;

	/// <summary>
	/// Starts at sfxSoundDelay and counts down every frame in Update.
	/// </summary>
	float sfxTimer;

	void Awake (){
		instance = this;

		base.Awake();
	}

	void Start (){
		base.Start();

		sfxTimer = sfxSoundDelay;

		demoIndicator.SetActive(false);
	}

	#region Virtual functions
	public override void Enter (){
		gameObject.SetActive(true);

		// Input focus follows the controller PF_MainMenu recorded for player one.
		controllerWithFocus = PF_MainMenu.PlayerOneController;
	}

	public void Enter (PF_PlayerNumberMenu.MenuOptions playerOptions){
	}

	public override void Exit (){

		base.Exit();
	}

	public override void OptionSelected (int option){
		SaveController();

		switch (option){
		case (int)MenuOptions.VERSUS:
			// Every local mode runs Photon in offline mode; only ONLINE turns it off before
			// connecting.
			PhotonNetwork.offlineMode = true;
			GameManager.SelectedMode = "Versus";
			Exit();
			PF_GameSetupUI.instance.Enter();
			break;
		case (int)MenuOptions.SURVIVAL:
			PhotonNetwork.offlineMode = true;
			GameManager.SelectedMode = "Endless";
			Exit();
			PF_GameSetupUI.instance.Enter();
			break;
		case (int)MenuOptions.TARGET:
			PhotonNetwork.offlineMode = true;
			GameManager.SelectedMode = "Targets";
			Exit();
			PF_GameSetupUI.instance.Enter();
			break;
		case (int)MenuOptions.PRACTICE:
			PhotonNetwork.offlineMode = true;
			GameManager.SelectedMode = "Practice";
			Exit();
			PF_GameSetupUI.instance.Enter();
			break;
		case (int)MenuOptions.ONLINE:
			PhotonNetwork.offlineMode = false;
			GameManager.SelectedMode = "Online";
			Exit();
			PF_NetworkManager.Connect();
			break;
		case (int)MenuOptions.TAG_TEAM:
			PhotonNetwork.offlineMode = true;
			GameManager.SelectedMode = "Doubles";
			Exit();
			PF_GameSetupUI.instance.Enter();
			break;
		}
	}
	#endregion

	public void Update (){	
		base.Update();

		foreach (Player player in players){
			// Back from any player leaves this menu for the main menu.
			if (player.GetButtonDown("Back")){
				ExitPressed();
			}
		}

		sfxTimer -= Time.deltaTime;
	}
	
	public override void ChangeSelected (int s){
		if (s != curSelection){
			AudioManager.PlayOneShot2D(moveCursorSound);
		}

		curSelection = s;

		// Reparents the cursor onto the chosen option; a zero sizeDelta makes it take its new
		// parent's anchor rect.
		if (cursor && optionObjects.Length > 0 && curSelection < optionObjects.Length && curSelection >= 0){
			cursor.GetComponent<RectTransform>().SetParent(optionObjects[s].transform);
			cursor.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
		}

		descriptionLabel.text = modeDescriptions[s];
		// Example: VERSUS shows "2 PLAYERS", SURVIVAL shows "1 PLAYER".
		numberOfPlayersLabel.text = numberOfPlayers[s] + (numberOfPlayers[s] > 1 ? " PLAYERS" : " PLAYER");

		// The layout group is off while icons toggle and is re-enabled afterwards, so the row is
		// laid out again for the new set of visible icons.
		playerImages[0].transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;

		for (int i = 0; i < playerImages.Length; i++){
			// Shows the first numberOfPlayers[s] icons; for TAG_TEAM (4), indices 0 to 3 stay
			// active.
			playerImages[i].SetActive((i <= numberOfPlayers[s] - 1));
		}

		playerImages[0].transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
	}

	protected float volumeChangeTimer;


	public TextMeshProUGUI descriptionLabel;
	public TextMeshProUGUI numberOfPlayersLabel;

	public GameObject demoIndicator;
	public GameObject logo;

	public void ExitPressed (){
		Exit();
		PF_MainMenu.instance.Enter();
	}
}
