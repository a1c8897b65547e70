/*
 * Tracks a level from 0 to maxLevel that resets on spawn, victory and defeat and rises after each
 * special and each super frame. The SpeedMod setter ignores the value it is given and applies a
 * speed based on the level. The special spawns the prefab for the current level and then levels
 * up, and each level-up shows a popup.
 */
using UnityEngine;

public class PF_Character_Monk : PF_Character {
    public int    maxLevel = 7;
    public float  speedPerLevel = 0.1f;
    int           level;

    public override float SpeedMod
    {
        get { return base.SpeedMod; }
        // Example: level 3 with 0.1 per level gives 1.3, whatever value was assigned.
        set { speedMod = 1f + speedPerLevel*level; }
    }

    public PF_MonkLevelPopup levelPrefab;

    public override CharacterType GetCharacterType() { return CharacterType.MONK; }

     public override string GetTraitName()
     {
         return "Restrained Power";
     }

     public override string GetTraitDescription()
     {
         return "Ignores game speed level, levels up when using hype or special.";
     }

     public override string GetSpecialName()
     {
         return "Seal Break";
     }

     public override string GetSpecialDescription()
     {
         return "Attack based on current level and then level up.";
     }

    public override void Spawn(Vector2 vect) {
        level = 0;
        base.Spawn(vect);
    }

    public override void Victory()
    {
        level = 0;
        base.Victory();
    }

    public override void Defeat(bool timeup = false)
    {
        level = 0;
        base.Defeat(timeup);
    }

    void LevelUp()
    {
        level = Mathf.Clamp(level+1, 0, maxLevel);
        // Any assignment reapplies the level formula, so 0 here is only a trigger.
        SpeedMod = 0;

        AddEffect( levelPrefab.gameObject ).GetComponent<PF_MonkLevelPopup>().SetLevel(level);
    }

    protected override void DoSpecialAttack()
    {
        // Since level can reach maxLevel, specials needs at least maxLevel + 1 entries.
        Instantiate<GameObject>(specials[level].prefab, transform.position, Quaternion.identity);
        LevelUp();
    }

    public override void SuperFrame ()
    {
        base.SuperFrame ();

        LevelUp();
    }
}
