/*
 * A marker whose check object is visible exactly when Filled is true; Fill(false) clears it.
 */
using UnityEngine;

public class PF_RoundMarker : MonoBehaviour {
	public GameObject check;
	bool filled;

	public bool Filled {
		get { return filled; }
	}

	void Start (){
	
	}

	void Update (){

	}

	public void Fill (bool fill = true){
		check.SetActive(fill);

		filled = fill;
	}
}
