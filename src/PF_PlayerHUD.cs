/*
 * Per-player HUD panel. It shows the super meter fill, hype text and the hype-ready animation,
 * plus names for one character or a team. Its round markers fill left to right, one per
 * FillNextRoundMarker call.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PF_PlayerHUD : MonoBehaviour {
	public Image superMeterFill;
	public PF_HUDNames playerNames;
	public Color playerColor;
	public TextMeshProUGUI hypeLabel;
	public PF_RoundMarker[] roundMarkers;
	public PF_PopupGroup popupGroup;

	Animator anim;

	void Awake (){
		anim = GetComponentInChildren<Animator>();
	}

	public void Reset (){
		superMeterFill.fillAmount = 0f;

		for (int i = 0; i < roundMarkers.Length; i++){
			roundMarkers[i].Fill(false);
		}

		SetHypeReady(false);
	}

	public void ShowRoundMarkers (int number){
		// Hides markers from index number onward. Example: number 2 with three markers hides only
		// the third. It never reactivates a marker.
		for (int i = number; i < roundMarkers.Length; i++){
			roundMarkers[i].gameObject.SetActive(false);
		}
	}

	public void FillNextRoundMarker (){
		for (int i = 0; i < roundMarkers.Length; i++){
			// Fills the first unfilled marker; once all are filled it does nothing.
			if (!roundMarkers[i].Filled){
				roundMarkers[i].Fill();
				return;
			}
		}
	}

	public void SetHypeReady (bool h){
		// Skipped while the panel is inactive, leaving the Animator untouched.
		if (!gameObject.activeSelf){
			return;
		}

		anim.SetBool("HypeReady", h);
	}

	public void Setup (PF_Character c){
		playerNames.SetNames(c.GetDisplayName());
		SetHypeMeter(c);
	}

	public void Setup (PF_Character[] c){
		string[] names = new string[c.Length];

		for (int i = 0; i < names.Length; i++){
			names[i] = c[i].GetDisplayName();
		}

		playerNames.SetNames(names);
		// A team's meter and hype text come from the first character only.
		SetHypeMeter(c[0]);
	}

	public void SetHypeMeter (PF_Character c){
		hypeLabel.text = c.GetHypeText();
		superMeterFill.fillAmount = c.SuperMeter;
	}

	public void ToggleNames (){
		playerNames.ToggleNames();
	}
}
