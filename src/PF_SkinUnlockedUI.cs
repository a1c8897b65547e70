/*
 * Unlock banner that shows a palette's name, sprite and material. It is revealed and hidden by
 * tweening the Image fill amount over half a second each way. Hide deactivates the object only
 * when its tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PF_SkinUnlockedUI : MonoBehaviour {
    public TextMeshProUGUI paletteName;
	public Image sprite;

	Image maskImage;

    public static PF_SkinUnlockedUI instance;

	void Awake (){
		instance = this;
	}

    void Start () {
		maskImage = GetComponent<Image>();
		// Starts hidden; Awake has already registered the instance.
		gameObject.SetActive(false);
	}

    public void ShowPalette (PF_CharacterPalette palette){
		// A null palette leaves the banner as it is.
		if (palette == null){
			return;
		}

		enabled = true;
		gameObject.SetActive(true);
        paletteName.text = palette.displayName;
		sprite.sprite = palette.displaySprite;
		sprite.SetNativeSize();
		sprite.material = palette.material;
		// Kills a running hide, so its completion doesn't deactivate the banner shown now.
		maskImage.DOKill();
		maskImage.fillAmount = 0;
		maskImage.DOFillAmount(1f, 0.5f);
		maskImage.fillOrigin = (int)Image.FillMethod.Horizontal;
	}

	public void Hide (){
		maskImage.DOKill();
		maskImage.fillAmount = 1f;
		maskImage.fillOrigin = (int)Image.FillMethod.Vertical;
		maskImage.DOFillAmount(0f, 0.5f)
		.OnComplete(()=>{
			gameObject.SetActive(false);
		});

		enabled = false;
	}
}
