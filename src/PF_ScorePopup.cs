/*
 * Holds one popup's label and the score value that PF_ScoreDisplay adds when the popup reaches its
 * end point.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PF_ScorePopup : MonoBehaviour {
	public TextMeshProUGUI scoreLabel;
	int scoreValue;

	public int ScoreValue {
		get { return scoreValue; }
	}

	public void Setup (string message, int value){
		scoreLabel.text = message;
		scoreValue = value;
	}
}
