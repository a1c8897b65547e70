using UnityEngine;

/// <summary>
/// This menu will display the backstory, signature color, pallette colors, name, home town, handicap, etc for the selected character. It wont use the Menu Base class as it will only be triggered by the cursor on the character select page.
/// </summary>
public class PF_CharacterBioMenu : MonoBehaviour {
     void Start () {
		
	}
	
	 void Update () {
		
	}
}
