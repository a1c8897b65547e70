/*
 * Tracks experience and level in the stats save file and maps levels to unlockable palettes.
 * GainXP adds to the in-memory total, saves it, and raises the saved level one step at a time
 * until the total no longer exceeds the next threshold. Each level-up also fires achievement
 * calls. The palette at array index i requires level i + 1.
 */
using DG.Tweening;
using UnityEngine;

public class PF_UnlockManager : MonoBehaviour {

	/// <summary>
	/// Only GetXP loads the saved total into this field; before that, GainXP adds to 0.
	/// </summary>
	int xp = 0;
	const string XP_KEY = "XP";
	const string LEVEL_KEY = "LEVEL";

	public PF_CharacterPalette[] unlockablePalettes;

	const int baseXPNeeded = 500;
	const int additionalXPForLevel = 50;

	public static PF_UnlockManager instance;

	void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		for (int i = 0; i < unlockablePalettes.Length; i++)
		{
			unlockablePalettes[i].LevelRequired = i + 1;
		}
	}

	public static void GainXP(int amount) {
		instance.xp += amount;
		
		ES2.Save<int>(instance.xp, GameManager.GetStatsFilePath() + "?tag=" + XP_KEY, GameManager.Settings);
		
		// Thresholds must be exceeded, not just met. From level 0, a total of 1200 passes 500 and
		// 1100 to reach level 2, while exactly 500 stays at level 0.
		while(instance.xp > GetXPForLevel(GetLevel() + 1)) {
			instance.GainLevel();
		}
	}

    public static void ClearLevels() {
        instance.xp = 0;
        ES2.Save<int>(0, GameManager.GetStatsFilePath() + "?tag=" + XP_KEY, GameManager.Settings);
        ES2.Save<int>(0, GameManager.GetStatsFilePath() + "?tag=" + LEVEL_KEY, GameManager.Settings);
    }
    
	private void GainLevel() {
		int level = GetLevel() + 1;
		
		ES2.Save<int>(level, GameManager.GetStatsFilePath() + "?tag=" + LEVEL_KEY, GameManager.Settings);

		UnlockAchievement("LEVEL_UP");
		
		if(level >= 10) {
			UnlockAchievement("LEVEL_TEN");
		}

		if (level >= 30)
		{
			UnlockAchievement("MAX_LEVEL");
		}
		
	}

    PF_CharacterPalette CheckUnlocks() {
		return null;
	}

	public static int GetXP() {

		if (ES2.Exists(GameManager.GetStatsFilePath() + "?tag=" + XP_KEY, GameManager.Settings)) {
			instance.xp = ES2.Load<int>(GameManager.GetStatsFilePath() + "?tag=" + XP_KEY, GameManager.Settings);
		} 
		else {
			instance.xp = 0;
		}

		return instance.xp;
	}

	public static int MaxLevelXP() {
		return GetXPForLevel(instance.unlockablePalettes.Length);
	}

	public static void SetLevel(int level) {
		ES2.Save<int>(level, GameManager.GetStatsFilePath() + "?tag=" + LEVEL_KEY, GameManager.Settings);
	}

	public static int GetLevel() {
		int level = 0;
		
		if (ES2.Exists(GameManager.GetStatsFilePath() + "?tag=" + LEVEL_KEY, GameManager.Settings)) {
			level = ES2.Load<int>(GameManager.GetStatsFilePath() + "?tag=" + LEVEL_KEY, GameManager.Settings);
		} 

		return level;
	}
	
	/// <summary>
	/// Cumulative XP for a level is 500 per level plus 50 times (level - 1) times level. Level 1
	/// needs 500, level 2 needs 1100 and level 3 needs 1800; levels below 1 need 0.
	/// </summary>
	public static int GetXPForLevel(int level) {
		if(level < 1) {
			return 0;
		}

		return baseXPNeeded * level + ((level - 1) * level * additionalXPForLevel);
	}

	/// <summary>
	/// Level L maps to the palette at index L - 1. Level 0, or a level past the end of the array,
	/// returns null.
	/// </summary>
	public static PF_CharacterPalette GetLastUnlockedPalette() {
		int lastUnlockedIndex = GetLevel() - 1;

		if(lastUnlockedIndex >= 0 && instance.unlockablePalettes.Length > lastUnlockedIndex) {
			return instance.unlockablePalettes[lastUnlockedIndex];
		}

		return null;
	}

	public static void UnlockAchievement(string name) {
	}

	public static void AddToStat(string name, int amount = 1) {
	}

	public static void DebugReset() {
        Debug.Log("Reset Unlock Manager Save");
        instance.xp = 0;
        ES2.Delete(GameManager.GetStatsFilePath() + "?tag=" + LEVEL_KEY);
        ES2.Delete(GameManager.GetStatsFilePath() + "?tag=" + XP_KEY);
	}
}
