/*
 * Scrolling profile picker bound to one Rewired player. Show builds the options: entry 0 is the
 * new-name option and entry i is names[i - 1]. Choosing notifies target through SendMessage using
 * the configured message names. Taken names are refused with a shake, and the hold-to-delete
 * button appears only on an existing name that is free. ChangeSelected scrolls nameParent so the
 * selection stays inside a window of maxNamesDisplayed rows.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class PF_ProfileSelectionUI : MenuBase {
	public RectTransform nameParent;
	public GameObject namePrefab;
	public int maxNamesDisplayed = 6;
	public float nameHeight = 81.5f;
	public int playerSlot;
	public GameObject target;
	public string newNameMessage;
	public string nameSelectedMessage;
	public string exitMessage;
	public GameObject newNameOption;
	public Color baseColor;

	int curScrollIndex;
	string confirmedName;
	List<GameObject> nameInstances = new List<GameObject>();
	HoldButton deleteButton;


	bool[] takenStatus;
	string[] names;

	public string ConfirmedName {
		get { return confirmedName; }
		set { confirmedName = value; }
	}

	void Awake (){
		// Only the player at playerSlot drives this menu, and the delete button listens to that
		// same player.
		players = new List<Player>();
		players.Add(ReInput.players.GetPlayer(playerSlot));

		deleteButton = GetComponentInChildren<HoldButton>();

		if (deleteButton != null){
			deleteButton.AddPlayer(players[0]);
		}
	}

	public void Show (string[] n, bool[] t){
		gameObject.SetActive(true);
		cursor.SetActive(true);

		confirmedName = "";
		takenStatus = t;
		names = n;

		SetupNames(n, t);
		ChangeSelected(0);
	}

	public override void ReceiveInput (){
		base.ReceiveInput();
		
		// Back sends a message only when both target and exitMessage are set.
		if (target != null && players[0].GetButtonDown("Back") && !string.IsNullOrEmpty(exitMessage)){
			target.SendMessage(exitMessage);
		}
	}

	public override void ChangeSelected (int s){
		bool moveUp = false;
		// Scrolling up lowers the window's top index until it is below s or reaches 0. Example:
		// top 3 and s 2 give top 1.
		while (s <= curScrollIndex && curScrollIndex > 0){
			curScrollIndex--;
			moveUp = true;
		}

		if (!moveUp){
			// Otherwise it scrolls down until s sits before the last visible row, capped so the
			// window can't pass the final option. Example: 6 rows, 10 options, top 0 and s 5 give
			// top 1.
			while (s >= curScrollIndex + maxNamesDisplayed - 1 && curScrollIndex < optionObjects.Length - maxNamesDisplayed){
				curScrollIndex++;
			}
		}

		// Each row of scroll shifts the list by nameHeight; for example, top 2 with 81.5 gives y =
		// -163.
		nameParent.anchoredPosition = new Vector2(nameParent.localPosition.x, -nameHeight * curScrollIndex);

		base.ChangeSelected(s);

		if (deleteButton != null){
			// Restarts the delete hold timer whenever the selection changes.
			deleteButton.Timer = deleteButton.delayTime;
		}
		UpdateDeleteButtonActive();
	}

	public override void OptionSelected (){
		OptionSelected(curSelection);
	}

	public override void OptionSelected (int option){
		// Option 0 is the new-name entry; every other option maps to name index option - 1.
		if (option == 0){
			if (target != null && !string.IsNullOrEmpty(newNameMessage)){
				target.SendMessage(newNameMessage);
			}
		}
		else{
			if (!takenStatus[option - 1]){
				if (target != null && !string.IsNullOrEmpty(nameSelectedMessage)){
					// The receiver gets the name index, not the option index.
					target.SendMessage(nameSelectedMessage, option - 1);
				}

				confirmedName = names[option - 1];

				NameSelectConfirm(option - 1);
			}
			else{
				NameSelectDeny(option - 1);
			}

		}
	}

	public void NameSelectConfirm (int index){
		AudioManager.PlayOneShot2D(PF_SoundBank.instance.optionConfirmed);
	}

	public void NameSelectDeny (int index){
		AudioManager.PlayOneShot2D(PF_SoundBank.instance.invalidSelection);

		nameInstances[index].GetComponent<PF_ProfileName>().SelectDeny();
	}


	public void SetupNames (string[] names, bool[] t){
		cursor.transform.SetParent(transform);

		takenStatus = t;

		// Old entries are destroyed before the rebuild, so calling this again replaces the list.
		for (int i = 0; i < nameInstances.Count; i++){
			Destroy(nameInstances[i]);
		}

		nameInstances.Clear();

		if (names != null){
			for (int i = 0; i < names.Length; i++){
				GameObject nameObject = Instantiate(namePrefab, nameParent);
				nameInstances.Add(nameObject);

				// takenStatus needs at least as many entries as names.
				nameObject.GetComponent<PF_ProfileName>().Setup(names[i], baseColor, takenStatus[i]);
			}
		}

		List<GameObject> options = new List<GameObject>();
		options.Add(newNameOption);
		options.AddRange(nameInstances);

		optionObjects = options.ToArray();

		// Clamps the selection to the last entry when the rebuilt list is shorter.
		if (curSelection >= optionObjects.Length){
			ChangeSelected(optionObjects.Length - 1);
		}
	}

	void OnDisable (){
		// Hides the cursor along with the menu; Show turns it back on.
		cursor.SetActive(false);
	}

	public void UpdateTaken (bool[] t){
		takenStatus = t;

		for (int i = 0; i < nameInstances.Count; i++){
			nameInstances[i].GetComponent<PF_ProfileName>().Taken = takenStatus[i];
		}

		UpdateDeleteButtonActive();
	}

	void UpdateDeleteButtonActive (){
		if (deleteButton != null){
			// No delete on the new-name entry or on a taken name.
			if (curSelection > 0){
				deleteButton.gameObject.SetActive(!takenStatus[curSelection - 1]);
			}
			else{
				deleteButton.gameObject.SetActive(false);
			}
		}
	}
}
