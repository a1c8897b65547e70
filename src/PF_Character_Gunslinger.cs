/*
 * Counts successful attacks. On each attacksForSpecial-th one it destroys the whole block group
 * under the character, grants meter and fires the special in place of a normal attack, then resets
 * the count. Spawn also resets the counter.
 */
using System.Collections.Generic;
using UnityEngine;

public class PF_Character_Gunslinger : PF_Character {
    public int attacksForSpecial = 7;
    private int attackCount;

    public override CharacterType GetCharacterType() { return CharacterType.GUNSLINGER; }

    public override void Spawn(Vector2 vect)
    {
        base.Spawn(vect);
        attackCount = 0;
    }

    public override string GetTraitName()
    {
        return "Heavy Slug";
    }

    public override string GetTraitDescription()
    {
        return "Needs at least 4 blocks to attack";
    }

    public override string GetSpecialName()
    {
        return "Lucky 7";
    }

    public override string GetSpecialDescription()
    {
        return "Large fast group [Happens every 7th attack]";
    }

    public override void Attack()
    {
        attackQ = false;
        parryFrame = true;

        // A missing block or a group below minAttackSize returns to standing without counting,
        // after the attack queue and parry frame have already been set.
        if ( !CurCell.IsBlockValid() || CurCell.block.GroupSize < minAttackSize ) {
            CurState = State.STANDING;
            return;
        }

        // Outside the PLAYING state the attack is dropped and is not counted.
        if (PF_GameplayManager.State != PF_GameplayManager.GameState.PLAYING) {
            return;
        }

        attackCount += 1;

        //Every ??? attacks we do a mega attack...
        if (attackCount == attacksForSpecial) {
            List<PF_Block> g = CurCell.block.GetBlockGroup();
            for (int i = 0; i < g.Count; i++) {
                g[i].DestroyBlock();
            }

            // Example: a group of 9 with minAttackSize 4 gives meterPerBlock * 5 + meterPerAttack.
            UpdateSuper(meterPerBlock * (g.Count - minAttackSize) + meterPerAttack);

            DoSpecialAttack();
            attackCount = 0;
        }
        else {
            base.Attack();
        }
    }

    protected override void DoSpecialAttack()
    {
        base.DoSpecialAttack();
    }
}
