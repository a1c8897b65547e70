/*
 * Pause overlay that shows localized control instructions when entered. Picking an option either
 * resumes play or leaves for the main menu, and any player pressing Pause again counts as RESUME.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using I2.Loc;
public class PF_PauseMenu : MenuBase {
	public Text controlsText;

	public enum Options { RESUME, EXIT };

	/// <summary>
	/// Set in Awake so other code can reach the pause menu; the last instance to wake wins.
	/// </summary>
	public static PF_PauseMenu instance;

	void Awake () {
		instance = this;

		base.Awake();
	}

	public void Update () {
		base.Update();

		// Pause acts as a shortcut for RESUME while this menu is running.
		foreach (Player player in players){
			if (player.GetButtonDown("Pause")){
				OptionSelected((int)Options.RESUME);
			}
		}
	}

	public override void Enter (){
		gameObject.SetActive(true);

		SetControlsText();
	}

	public override void Exit (){
		// Returns early when already hidden, so a repeated Exit neither resets input nor toggles
		// anything twice.
		if (!gameObject.activeSelf){
			return;
		}

		// Clears held axes so the input that closed the menu doesn't carry into gameplay.
		Input.ResetInputAxes();
		gameObject.SetActive(false);
	}

	public override void OptionSelected (int option){
		ChangeSelected(option);
		AudioManager.PlayOneShot2D(PF_SoundBank.instance.optionConfirmed);

		switch ((Options)curSelection){
		case Options.RESUME:
			Exit();
			PF_GameplayManager.TogglePause();
			break;
		case Options.EXIT:
			// Restores normal time and audio before the scene load so the main menu doesn't start
			// frozen or muted.
			Time.timeScale = 1f;
			PF_GameplayManager.State = PF_GameplayManager.GameState.EXIT;
			AudioListener.pause = false;
			GameManager.LoadLevel("PF_MainMenu", false);
			break;
		}
	}

	public void SetControlsText (){
		controlsText.text = 
			LocalizationManager.GetTranslation("UI_MOVE_INSTRUCTIONS") +
			"\n\n" +
			LocalizationManager.GetTranslation("UI_ATTACK_INSTRUCTIONS") +
			"\n\n" +
			LocalizationManager.GetTranslation("UI_SWAP_INSTRUCTIONS") +
			"\n\n" +
			LocalizationManager.GetTranslation("UI_CANCEL_INSTRUCTIONS") +
			"\n\n" +
			LocalizationManager.GetTranslation("UI_HYPE_INSTRUCTIONS");
	}
}
