/*
 * For human players, counts wave groups at least 6 high on the playfield and unlocks an
 * achievement exactly when the fifth such group is launched.
 */
using UnityEngine;

public class PF_Character_Psychic : PF_Character {

    int achievementCounter = 0;

    public override CharacterType GetCharacterType() { return CharacterType.PSYCHIC; }

	void Start ()
	{
		base.Start();

		if(IsHuman) {
			WavesDelegate += CountAchievement;
		}

	}

	void CountAchievement (PF_Wave[] waves)
	{
		if(PF_Playfield.GetHeightOfWaveGroup(waves) >= 6) {
			achievementCounter += 1;

			if(achievementCounter == 5) {
				// Unlock a seth achievement
				PF_UnlockManager.UnlockAchievement( "SETH_SPECIAL" );
			}
		}
	}
}
