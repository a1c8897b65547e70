/*
 * One entry in a profile list: a name on a tinted background and a taken marker, which shakes when
 * the name is refused.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PF_ProfileName : MonoBehaviour {
	public TextMeshProUGUI nameText;
	public GameObject takenIndicator;

	bool taken;

	/// <summary>
	/// Setting this also shows or hides takenIndicator.
	/// </summary>
	public bool Taken {
		get { return taken; }
		set {
			taken = value;
			takenIndicator.SetActive(taken);
		}
	}

	Vector2 takenStartPosition;
	RectTransform takenRect;

	public void Setup (string s, Color c, bool t = false){
		GetComponent<Image>().color = c;
		nameText.text = s;

		Taken = t;
	}

	void Awake (){
		takenRect = takenIndicator.GetComponent<RectTransform>();
		// Stored so SelectDeny can reset the marker before each shake.
		takenStartPosition = takenRect.anchoredPosition;
	}

	public void SelectDeny (){
		// Stops any running shake and snaps the marker back, so repeated denials don't make it
		// drift.
		takenRect.DOKill();
		takenRect.anchoredPosition = takenStartPosition;
		takenRect.DOShakeAnchorPos(0.5f, 10f, 10, 90f);
	}
}
