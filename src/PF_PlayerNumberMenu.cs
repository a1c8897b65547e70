/*
 * Grid menu built on SquareNode neighbors. Every Rewired player steers one shared cursor with the
 * stick and confirms with Submit. Each frame the stick input is reduced to one compass direction,
 * and the cursor moves one node at a time with a repeat delay. The chosen node's PF_MainMenuButton
 * value becomes curSelection, which OptionSelected maps to a menu option.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class PF_PlayerNumberMenu : MenuBase {
	public enum MenuOptions { ONE_V_ONE, TWO_V_TWO, ONE_V_LEVEL, TWO_V_LEVEL };

	public static PF_PlayerNumberMenu instance;

	SquareNode.Adjacency inputDirection;

	public SquareNode selectedNode;
	public Button selectedButton;

	/// <summary>
	/// Read through the static instance, so Awake must have run first.
	/// </summary>
	public static int PlayerOneController {
		get { return instance.playerOneController; }
	}

	int playerOneController;

	void Awake (){
		instance = this;

		base.Awake();
	}

	void Start (){ 
		selectedButton = optionObjects[0].GetComponent<Button>();

		UpdateCursor(selectedNode);
	}

	void Update (){
		UpdateRealTimeDelta();

		ReceiveInput();
	}

	public override void ReceiveInput (){
		float horAxis = 0f;
		float vertAxis = 0f;
		// When several players push the stick, the last one in the list with a non-zero axis sets
		// that frame's value.
		foreach (Player player in ReInput.players.GetPlayers(false)){
			if (player.GetAxis("Horizontal") != 0){
				horAxis = player.GetAxis("Horizontal");
			}

			if (player.GetAxis("Vertical") != 0){
				vertAxis = player.GetAxis("Vertical");
			}

			if (player.GetButtonDown("Submit")){
				OptionSelected();
			}
		}

		// Dead zone of 0.2 on both axes; beyond it the larger axis wins. Example: (0.5, -0.7)
		// gives SOUTH.
		if (Mathf.Abs(horAxis) <= 0.2f && Mathf.Abs(vertAxis) <= 0.2f){
			inputDirection = SquareNode.Adjacency.NONE;
		}
		else if (Mathf.Abs(horAxis) > Mathf.Abs(vertAxis)){
			if (horAxis < -0.2f){
				inputDirection = SquareNode.Adjacency.WEST;
			}
			else if (horAxis > 0.2f){
				inputDirection = SquareNode.Adjacency.EAST;
			}
		}
		else if (vertAxis < -0.2f){
			inputDirection = SquareNode.Adjacency.SOUTH;
		}
		else if (vertAxis > 0.2f){
			inputDirection = SquareNode.Adjacency.NORTH;
		}

		if (inputDirection != SquareNode.Adjacency.NONE){
			// The timer is 0 while the stick is neutral, so the first push moves at once and
			// holding repeats every changeDelay seconds.
			changeTimer -= Time.deltaTime;

			if (changeTimer <= 0f){
				changeTimer = changeDelay;

				MoveCursor(inputDirection);
			}
		}
		if (inputDirection == SquareNode.Adjacency.NONE){
			changeTimer = 0f;
		}
	}

	void MoveCursor (SquareNode.Adjacency direction){
		// If there is no neighbor in that direction, the cursor stays where it is.
		if (selectedNode.neighbors[(int)direction] != null){
			// The sound plays only when the neighbor is a different node.
			if (selectedNode != selectedNode.neighbors[(int)direction]){
				AudioManager.PlayOneShot2D(moveCursorSound);
			}

        	selectedNode = selectedNode.neighbors[(int)direction];
        	selectedButton = selectedNode.content.GetComponent<Button>();
        	curSelection = selectedButton.GetComponent<PF_MainMenuButton>().buttonValue;

			UpdateCursor(selectedNode);
		}
	}

	void UpdateCursor (SquareNode node){
		// Passing false keeps the cursor's local layout under the new parent; a zero sizeDelta
		// then sizes it to the parent's anchor rect.
		cursor.GetComponent<RectTransform>().SetParent(node.content.transform, false);
		cursor.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 0f);
	}

	public override void ChangeSelected (int s){
	}


	public override void OptionSelected (MonoBehaviour comp){
		// Submit does nothing until a button is selected; Start selects the first one.
		if (selectedButton != null){
			OptionSelected(curSelection);
		}
	}

	public override void OptionSelected (int option){
		switch (option){
		case (int)MenuOptions.ONE_V_ONE:

			break;
		case (int)MenuOptions.TWO_V_TWO:
			
			break;
		case (int)MenuOptions.ONE_V_LEVEL:

			break;
		case (int)MenuOptions.TWO_V_LEVEL:
			
			break;
		// Values outside the four options return without calling Exit.
		default:
			return;
		}

		Exit();
	}
}
