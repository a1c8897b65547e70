/*
 * Shows a two-role indicator. SetRole updates the title text and restarts the animation, while the
 * sprite changes only through SetSprite or UpdateSprite.
 */
using UnityEngine;
using TMPro;

public class PF_TagTeamIndicator : MonoBehaviour {

    public Sprite[] sprites;
    public SpriteRenderer spriteRenderer;

    public string[] roleTitles;
    public TextMeshProUGUI titleText;

    Animation anim;

    public int currentRole;

    // Use this for initialization
    void Awake () {
        anim = GetComponent<Animation>();
    }

    public void SetSprite(int index) {
        spriteRenderer.sprite = sprites[index];
    }

    public void UpdateSprite() {
        SetSprite(currentRole);
    }

    public void SwitchRole() {
        // Toggles between 0 and 1; any role other than 0 becomes 0.
        int nextRole = currentRole == 0 ? 1 : 0;
        SetRole(nextRole);
    }

    public void SetRole(int role) {
        currentRole = role;
        titleText.text = roleTitles[currentRole];

		anim.Stop();
		anim.Play();

	}
}
