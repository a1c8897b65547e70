/*
 * Copies a random object's renderer material onto this UI Image at Start and on every Randomize
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

public class PF_RandomUIBlock : MonoBehaviour {
	Image blockImage;
	public RandomObject materialRandomizer;

	void Start (){
		blockImage = GetComponent<Image>();

		Randomize();
	}

	public void Randomize (){
		blockImage.material = materialRandomizer.GetRandomObject().GetComponentInChildren<Renderer>().sharedMaterial;
	}
}
