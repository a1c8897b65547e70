/*
 * Scales every super meter gain by superGainMultiplier (1.25 turns 0.4 into 0.5) and, for human
 * players, unlocks an achievement on the third super frame and each one after it.
 */
using UnityEngine;

public class PF_Character_Mascot : PF_Character {
    public float superGainMultiplier = 1.25f;
    int achievementHypeCounter = 0;

    public override CharacterType GetCharacterType() { return CharacterType.MASCOT; }

    public override void UpdateSuper(float amount) {
        base.UpdateSuper(amount*superGainMultiplier);
    }

    public override void SuperFrame ()
    {
        base.SuperFrame ();

        if (IsHuman) {
            achievementHypeCounter++;

            if (achievementHypeCounter >= 3) {
                PF_UnlockManager.UnlockAchievement("YO_TRAIT");
            }
        }
    }
}
