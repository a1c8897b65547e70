/*
 * Stage-select entry data; Start clones previewMaterial so changes to it stay local to this
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PF_StageSelectButton : MonoBehaviour {
	public PF_Environment.EnvironmentType type;
	public Sprite previewSprite;
	public Material previewMaterial;
	public bool available = true;
	public bool gimmickAvailable = true;

	void Start (){
		previewMaterial = Instantiate(previewMaterial);
	}
}
