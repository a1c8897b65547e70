/*
 * Animates an XP bar after a match. Display sets the current level, the thresholds and the start
 * and target fills. Update then fills the bar at FILLRATE per second after an optional delay.
 * Whenever the bar reaches full, it raises the level, shows the unlocked palette and sound, and
 * calls Display again without delay for the next level's span. Player input can skip ahead, and
 * BlockingInput reports busy while the bar animates or the skin popup is open.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using DG.Tweening;
using System.Collections;
using Rewired;

public class PF_XPUI : MonoBehaviour 
{
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI totalXPText;
    public TextMeshProUGUI xpGainedText;
    public Image xpFill;
    public Image bgFill;
    public GameObject levelDisplayRoot;

    float targetFill;

    int currentLevel;
    int totalXP;
    int xpForNextLevel;
    int xpGained;

    const float FILLRATE = 0.5f;
    const float DELAY = 1.0f;
    
    bool animationComplete;
    float delayTimer;

    public static PF_XPUI instance;

    void Awake()
    {
        instance = this;
    }

    public static void Display(int level, int xp, int total, bool delay = true)
    {
        instance.gameObject.SetActive(true);

        instance.currentLevel = level;
        // XP thresholds are cumulative totals, so the bar spans from GetXPForLevel(level) to
        // GetXPForLevel(level + 1).
        instance.xpForNextLevel = PF_UnlockManager.GetXPForLevel(level + 1);
        instance.totalXP = total;
        instance.xpGained = xp;

        if(delay)
        {
            // Only the first, delayed call writes this text, so level-up re-calls keep the
            // original gain.
            instance.xpGainedText.text = "+" + instance.xpGained + " XP EARNED";
        }

        // A level at or past the number of unlockable palettes counts as max. The bar is full and
        // no animation runs.
        if(level >= PF_UnlockManager.instance.unlockablePalettes.Length)
        {
            instance.animationComplete = true;
            instance.levelText.text = "MAX";
            instance.totalXPText.text = PF_UnlockManager.MaxLevelXP() + "/" + PF_UnlockManager.MaxLevelXP();
            instance.xpFill.fillAmount = 1;
            instance.targetFill = 1;

            return;
        }

        instance.levelText.text = level.ToString();
        instance.totalXPText.text = instance.totalXP + "/" + instance.xpForNextLevel;

        int xpForLevel = PF_UnlockManager.GetXPForLevel(level);

        // The start fill is the XP before this gain, as a fraction of the level span, and the
        // target uses the new total clamped to 1. For example, with thresholds 100 and 200, a
        // total of 180 and a gain of 50, the bar goes from 0.3 to 0.8. A total past 200 clamps to
        // 1, which triggers the level-up path.
        instance.xpFill.fillAmount = (((float)total - (float)xp) - (float)xpForLevel) / ((float)instance.xpForNextLevel - (float)xpForLevel);
        instance.targetFill = Mathf.Clamp01(((float)instance.totalXP-(float)xpForLevel) / ((float)instance.xpForNextLevel-(float)xpForLevel));
        instance.bgFill.fillAmount = instance.targetFill;
        
        // Re-calls with delay false leave delayTimer at its current value (zero after the first
        // wait), so the next level fills at once.
        if(delay) instance.delayTimer = DELAY;
        instance.animationComplete = false;
    }

    void Update()
    {
        if(!animationComplete)
        {
            if(delayTimer > 0)
            {
                delayTimer -= Time.deltaTime;
            }
            else
            {
                if(xpFill.fillAmount < targetFill)
                {
                    xpFill.fillAmount += FILLRATE * Time.deltaTime;
                    if(xpFill.fillAmount >= 1)
                    {
                        currentLevel++;
                        AnimateLevelUp(currentLevel);

                        // If the total lands exactly on the threshold, the bar stops full.
                        // Otherwise remainingXP makes Display's start fill (total - remainingXP -
                        // threshold) / span equal 0 for the new level.
                        if(xpForNextLevel != totalXP)
                        {
                            xpFill.fillAmount = 0;
                            int remainingXP = totalXP - PF_UnlockManager.GetXPForLevel(currentLevel);
                            Display(currentLevel, remainingXP, totalXP, false);
                        }
                        else
                        {
                            animationComplete = true;
                        }
                    }
                }
                else
                {
                    animationComplete = true;
                }
            }
        }
    }

	public void ReceiveInput()
	{
		foreach(Player p in ReInput.players.Players)
		{
			if(p.GetAnyButtonDown())
			{
				if(!animationComplete)
				{
					// Sets the bar just below the target, so the next Update steps over it and
					// still runs the level-up or completion logic.
					xpFill.fillAmount = targetFill - 0.01f;
				}
				else if(PF_SkinUnlockedUI.instance.gameObject.activeSelf)
                {
                    PF_SkinUnlockedUI.instance.Hide();
                }
            }
		}
	}

    void AnimateLevelUp(int level)
    {
        levelText.text = level.ToString();
        levelDisplayRoot.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 2);

        // Level n unlocks palette n-1.
        PF_SkinUnlockedUI.instance.ShowPalette(PF_UnlockManager.instance.unlockablePalettes[level-1]);
        AudioManager.PlayOneShot2D(PF_SoundBank.instance.playerLevelUp);
    }

    public void Hide()
    {
        StartCoroutine(HideDelay());
    }

    public IEnumerator HideDelay()
    {
        yield return new WaitForEndOfFrame();

        // Checked after the end-of-frame wait. If the animation is still running, the panel stays
        // visible.
        if(animationComplete) gameObject.SetActive(false);
    }

    public bool BlockingInput()
    {
        return PF_SkinUnlockedUI.instance.gameObject.activeSelf || !animationComplete;
    }
}
