/*
 * Shows a short-lived button prompt on a character: each attack, swap or hype command brings up
 * the matching sprite and localized label, punches the icon's scale, and hides both after
 * disableDelay seconds. SetCharacter subscribes to the character's command delegates and parents
 * this object to its sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;

public class PF_ControlsDisplay : MonoBehaviour
{
    /// <summary>
    /// Values index buttonSprites, and their names are used as localization terms.
    /// </summary>
    public enum Buttons
    {
        ATTACK,
        SWAP,
        GENERAL_HYPE
    }

    public Image buttonImage;
    public Text commandLabel;
    public float disableDelay = 2;
    float disableTimer;
    public Sprite[] buttonSprites;

    private PF_Character myCharacter;

	void Start()
    {
        buttonImage.gameObject.SetActive(false);
        commandLabel.gameObject.SetActive(false);
    }
	
	void Update()
    {
        // A new ShowButton resets the countdown, so the prompt hides disableDelay seconds after
        // the last command.
        if(disableTimer > 0)
        {
            disableTimer -= Time.deltaTime;
            if(disableTimer <= 0)
            {
                buttonImage.gameObject.SetActive(false);
                commandLabel.gameObject.SetActive(false);
            }
        }
	}

    public void ShowButton(Buttons b)
    {
        buttonImage.gameObject.SetActive(true);
        commandLabel.gameObject.SetActive(true);
        buttonImage.sprite = buttonSprites[(int)b];
        commandLabel.text = LocalizationManager.GetTranslation(b.ToString());
        disableTimer = disableDelay;
        // DOKill(true) completes any running punch first, so rapid commands do not stack the
        // scale.
        buttonImage.transform.DOKill(true);
        buttonImage.transform.DOPunchScale(new Vector3(0.25f, 0.25f, 0.25f), 0.5f, 1, 0f);
    }

    public void SetCharacter(PF_Character c)
    {
        myCharacter = c;
        c.SwapCommandDelegate += ShowSwap;
        c.AttackCommandDelegate += ShowAttack;
        c.HypeCommandDelegate += ShowHype;
        transform.SetParent(c.Sprite.transform);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    void ShowAttack()
    {
        ShowButton(Buttons.ATTACK);
    }

    void ShowSwap()
    {
        ShowButton(Buttons.SWAP);
    }

    void ShowHype()
    {
        ShowButton(Buttons.GENERAL_HYPE);
    }
}
