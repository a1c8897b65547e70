/*
 * Shows and hides the tutorial's text panel, tip popup, challenge popup, progress counter and
 * "great" popup, and slides them with iTween. ShowTextBox, ShowTipPopup and ShowChallengePopup set
 * transition, and their tween's oncomplete calls TransitionComplete to clear it, so callers can
 * poll Transition to wait for the slide. Awake stores each panel's starting local position. The
 * no-argument Hide overloads move the panel back there before turning it off, so the next MoveFrom
 * ends in the right place.
 */
using UnityEngine;
using Rewired;
using TMPro;
using System.Collections;


public class PF_TutorialUI : MonoBehaviour {

	public GameObject textPanel;
	public TextMeshProUGUI textPanelLabel;
	public ControllerInputDisplay[] continueArrows;
	public TextMeshProUGUI textTitle;
	private Vector3 textStartingPos;

	public GameObject tipPopup;
	public TextMeshProUGUI tipLabel;
	private Vector3 tipStartingPos;

	// Challenge Ui
	public GameObject challengePopup;
	public TextMeshProUGUI challengeLabel;
	private Vector3 challengeStartingPos;
	public GameObject greatPopup;
	private TextMeshProUGUI greatPopupText;

	public GameObject progressCounter;
	public TextMeshProUGUI progressCounterLabel;

	public PF_InputDisplay inputDisplay;

	private bool transition = false;
	public bool Transition { get { return transition; } }

	public static PF_TutorialUI instance;

	void Awake() {
		instance = this;
		greatPopupText = greatPopup.GetComponentInChildren<TextMeshProUGUI>();
		// These positions must be captured in Awake, before any tween moves the panels.
		textStartingPos = textPanel.transform.localPosition;
		tipStartingPos = tipPopup.transform.localPosition;
		challengeStartingPos = challengePopup.transform.localPosition;
	}

	void Start() {
		textPanel.SetActive(false);
		tipPopup.SetActive(false);
		challengePopup.SetActive(false);
	}

	public void SetControllerType(ControllerType type, string controllerName = "") {
		Debug.Log("Set UI Controller type to: " + type.ToString());
		for (int i = 0; i < continueArrows.Length; ++i) {
			continueArrows[i].SetCurrentController(type, controllerName);
		}
		inputDisplay.Setup(type);
	}

	public void ShowTextBox(string content, string title = null) {
		textPanel.SetActive(true);
		textPanelLabel.text = content;
		if (title != null) {
			textTitle.text = title;
		}
		transition = true;
		// MoveFrom starts the panel 1500 units to the left in local space and slides it to where
		// it is now, over 0.7 s.
		iTween.MoveFrom(textPanel, iTween.Hash(
			"time", 0.7f,
			"position", new Vector3(-1500, 0, 0),
			"islocal", true,
			"oncomplete", "TransitionComplete",
			"oncompletetarget", gameObject));
	}

	public void UpdateTextBox(string content, string title = null) {
		textPanelLabel.text = content;
		if (title != null) {
			textTitle.text = title;
		}
	}

	public void HideTextBox() {
		textPanel.transform.localPosition = textStartingPos;
		HideTextBox(false);
	}

	public void HideTextBox(bool anim) {
		if (anim) {
			iTween.MoveTo(textPanel, iTween.Hash(
				"time", 0.7f,
				"position", new Vector3(-1500, 0, 0),
				"islocal", true,
				"oncomplete", "HideTextBox",
				"oncompletetarget", gameObject));
		} else {
			textPanel.SetActive(false);
		}
	}

	public void ShowTipPopup(string t) {
		// A null or empty tip hides the popup instead of showing a blank one.
		if (string.IsNullOrEmpty(t)) {
			HideTipPopup();
			return;
		}

		tipPopup.SetActive(true);
		tipLabel.text = t;
		transition = true;
		// After a 2 s delay, the tip rises 270 units into place over 0.5 s.
		iTween.MoveFrom(tipPopup, iTween.Hash(
			"delay", 2f,
			"time", 0.5f,
			"position", tipPopup.transform.localPosition + new Vector3(0, -270, 0),
			"islocal", true,
			"oncomplete", "TransitionComplete", 
			"oncompletetarget", gameObject));
	}

	public void HideTipPopup() {
		tipPopup.transform.localPosition = tipStartingPos;
		HideTipPopup(false);
	}

	public void HideTipPopup(bool anim) {
		if (anim) {
			iTween.MoveTo(tipPopup, iTween.Hash(
				"delay", 0.5f,
				"time", 0.5f,
				"position", tipPopup.transform.localPosition + new Vector3(0, -270, 0),
				"islocal", true,
				"oncomplete", "HideTipPopup",
				"oncompletetarget", gameObject));
		} else {
			tipPopup.SetActive(false);
		}
	}

	public void ShowChallengePopup(string content) {
		challengePopup.SetActive(true);
		challengeLabel.text = content;
		transition = true;
		// The challenge popup drops from 360 units above after a 0.25 s delay.
		iTween.MoveFrom(challengePopup, iTween.Hash(
			"delay", 0.25f,
			"time", 0.5f,
			"position", challengePopup.transform.localPosition + new Vector3(0, 360, 0),
			"islocal", true,
			"oncomplete", "TransitionComplete", 
			"oncompletetarget", gameObject));
	}

	public void HideChallengePopup() {
		challengePopup.transform.localPosition = challengeStartingPos;
		HideChallengePopup(false);
	}

	public void HideChallengePopup(bool anim) {
		// The input display is hidden at once, even when the slide-out is animated.
		inputDisplay.HideInputs();
		if (anim) {
			iTween.MoveTo(challengePopup, iTween.Hash(
				"time", 0.5f,
				"position", challengePopup.transform.localPosition + new Vector3(0, 360, 0),
				"islocal", true,
				"oncomplete", "HideChallengePopup", 
				"oncompletetarget", gameObject));
		} else {
			challengePopup.SetActive(false);
		}
	}

	public void ShowProgressCounter(int amount, int goal) {
		progressCounter.SetActive(true);
		progressCounterLabel.text = amount + "/" + goal;
	}

	public void UpdateProgressCounter(int amount, int goal) {
		progressCounterLabel.text = amount + "/" + goal;
		// Each update also pulses the counter's scale by 0.2 for 0.5 s as feedback.
		iTween.PunchScale(progressCounter, 
			iTween.Hash(
				"x", 0.2f,
				"y", 0.2f,
				"time", 0.5f));
	}

	public void HideProgressCounter() {
		progressCounter.SetActive(false);
	}

	public void ShowChallengeCompletePopup() {
		transition = true;
		StartCoroutine(ShowChallengeCompletePopupDelay());
	}

	IEnumerator ShowChallengeCompletePopupDelay() {
		// The popup appears 0.25 s after the call.
		yield return new WaitForSeconds(0.25f);
		greatPopup.SetActive(true);
		iTween.PunchScale(greatPopup, 
			iTween.Hash(
				"x", 0.2f,
				"y", 0.2f,
				"time", 0.5f));
	}

	public void HideChallengeCompletePopup() {
		greatPopup.SetActive(false);
	}
	/// <summary>
	/// Every panel is closed at once without animation, and the moved panels return to their
	/// starting positions.
	/// </summary>
	public void HideAllTextBoxes() {
		HideTextBox();
		HideTipPopup();
		HideChallengePopup();
		HideProgressCounter();
		HideChallengeCompletePopup();
	}

	public void TransitionComplete() {
		transition = false;
	}
}
