/*
 * Start swaps the block-spawn delegate for one that spawns directly into the given cell through
 * PF_GameplayManager, and the special runs the base special and then fires the first special
 * entry.
 */
using UnityEngine;

public class PF_Character_Gangster : PF_Character
{
    public override CharacterType GetCharacterType() { return CharacterType.GANGSTER; }

	void Start ()
	{
        base.Start();
        SpawnBlockDelegate = SpawnBlockInPlace;
    }

	PF_Block SpawnBlockInPlace(PF_Cell cell)
	{
		return PF_GameplayManager.SpawnBlock(cell);
	}

	protected override void DoSpecialAttack()
    {
        base.DoSpecialAttack();
		specials[0].Fire(this);
    }
}
