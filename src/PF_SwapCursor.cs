using UnityEngine;

public class PF_SwapCursor : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// A null cell hides the cursor. Any other cell moves the cursor there, shows it and restarts
	/// its animation.
	/// </summary>
	public void SetCell(PF_Cell cell)
	{
		if (cell == null) {
			gameObject.SetActive(false);
			return;
		}

		transform.position = cell.transform.position;
		gameObject.SetActive(true);
		gameObject.GetComponent <Animation>().Play();
	}
}
