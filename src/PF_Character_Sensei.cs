/*
 * Gives the sensei a taller barrier, starting at 2 and capped at 4. For a human player, each time
 * a barrier forms it checks whether barriers now block more than half of the opponent's cells.
 */
using UnityEngine;

public class PF_Character_Sensei : PF_Character 
{
    public override int MaxBarrierHeight
    {
        get { return 4; }
    }

    public override int StartingBarrierHeight
    {
        get { return 2; }
    }

    public override CharacterType GetCharacterType()
    {
        return CharacterType.SENSEI;
    }
    private void Start()
    {
        base.Start();
        if (IsHuman)
        {
            BarrierFormedDelegate += CheckAchievement;
        }
    }

    private void CheckAchievement()
    {
        System.Collections.Generic.List<PF_Cell> sideCells = PF_Playfield.GetCellsForSide(OppositeSide());
        int blockCount = 0;
        // Example: 9 cells give a ceiling of 5, so the sixth blocked cell unlocks the achievement.
        int ceilHalf = Mathf.CeilToInt(sideCells.Count / 2.0f);
        for (int i = 0; i < sideCells.Count; ++i)
        {
            if(sideCells[i].barrierState == PF_Cell.BarrierState.BLOCKED)
            {
                ++blockCount;
                if(blockCount > ceilHalf)
                {
                    PF_UnlockManager.UnlockAchievement("SENSEI_SPECIAL");
                    return;
                }
            }
        }
    }
}
