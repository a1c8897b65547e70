/*
 * Score readout fed by rising popups. AddScorePopup stacks each new popup below the previous one.
 * Update moves them all upward, faster when more are queued, and once a popup passes popupEnd its
 * value is added to the shown score and the popup is destroyed. The display also shows the
 * multiplier badge and the final or new-high-score panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Collections.Generic;

public class PF_ScoreDisplay : MonoBehaviour {
	public TextMeshProUGUI scoreLabel;
	public GameObject scoreLabelGroup;
	public float baseMovementSpeed = 50f;
	public float maxMovementSped = 100f;
	public GameObject scorePopupPrefab;
	public Transform popupSpawn;
	public Transform popupEnd;
	public float spacing = 5f;

	[Header("Multi")]
	public GameObject multiDisplayGroup;
	public TextMeshProUGUI multiTitle;
	public TextMeshProUGUI multiValueLabel;
	public int maxQueueSize = 5;
	public Transform popupParent;

	int displayedScore;

	List<PF_ScorePopup> scorePopupInstances = new List<PF_ScorePopup>();

	[Header("High Score Display")]
	public GameObject newHighscoreObject;
	public TextMeshProUGUI newHighscoreLabel;
	public TextMeshProUGUI highscoreTitle;

	void Start (){
		HideHighScore();
	}

	void Update (){
		// Speed scales with queue length: with 50/100 and maxQueueSize 5, three popups rise at 80
		// units per second. At five or more, Lerp clamps the speed at the maximum.
		float movementSpeed = Mathf.Lerp(baseMovementSpeed, maxMovementSped, (float)scorePopupInstances.Count / (float)maxQueueSize);

		int scoreValue = 0;
		if (scorePopupInstances.Count > 0){
			// Walks backward so RemoveAt doesn't skip the next popup.
			for (int i = scorePopupInstances.Count - 1; i >= 0; i--){
				RectTransform popup = scorePopupInstances[i].GetComponent<RectTransform>();
				popup.localPosition += Vector3.up * movementSpeed * Time.deltaTime;

				if (scorePopupInstances[i].transform.position.y >= popupEnd.position.y){
					GameObject obj = scorePopupInstances[i].gameObject;

					scoreValue += scorePopupInstances[i].ScoreValue;
					scorePopupInstances.RemoveAt(i);
					Destroy(obj);
				}
			}
		}

		// All popups that arrive in the same frame are added as one total with a single punch.
		if (scoreValue > 0){
			AddScore(scoreValue);
		}
	}

	public void AddScore (int s){
		displayedScore += s;
		scoreLabel.text = displayedScore.ToString();
		scoreLabel.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 1, 0f);
	}

	/// <summary>
	/// Replaces the total without the punch; popups still in flight add on top later.
	/// </summary>
	public void SetScore (int s){
		displayedScore = s;
		scoreLabel.text = s.ToString();
	}

	public void AddScorePopup (string message, int value){
		PF_ScorePopup popup = Instantiate(scorePopupPrefab, popupParent).GetComponent<PF_ScorePopup>();
		// The label shows message plus value, e.g. "HIT +50"; the value itself is kept for Update
		// to add.
		popup.Setup(message + " +" + value, value);
		if (scorePopupInstances.Count == 0){
			popup.transform.position = popupSpawn.position;
		}
		else{
			// Each new popup starts spacing below the last queued one, so the popups rise as a
			// column.
			popup.transform.localPosition = scorePopupInstances[scorePopupInstances.Count - 1].transform.localPosition + Vector3.down * spacing;
		}

		scorePopupInstances.Add(popup);
	}

	public void ShowMulti (int value, string title = "MULTI"){
		multiDisplayGroup.SetActive(true);
		multiDisplayGroup.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 1, 1f);
		multiTitle.text = title;
		multiValueLabel.text = value + "X";
	}

	public void HideScore (){
		scoreLabelGroup.SetActive(false);
		multiDisplayGroup.SetActive(false);
	}

	public void ShowHighScore (int score, bool isHighscore){
		newHighscoreObject.SetActive(true);
		newHighscoreLabel.text = score.ToString();
		highscoreTitle.text = isHighscore ? "NEW HIGH SCORE!!" : "FINAL SCORE";
	}

	public void HideHighScore (){
		newHighscoreObject.SetActive(false);
	}
}
