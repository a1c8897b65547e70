/*
 * Each hit taken lowers the first special's cost by one, within 3 to 10, and adds meterPerHit to
 * the super meter; firing the special restores the cost recorded at the first spawn.
 */
using UnityEngine;
public class PF_Character_Possessed : PF_Character {
    public float meterPerHit = 0.2f;
    private int baseCost;

    public override CharacterType GetCharacterType() { return CharacterType.POSSESSED; }

    public override void Spawn(Vector2 vect)
	{
		base.Spawn(vect);

		// Set only while still zero, so a respawn after hits keeps the original cost. Example:
		// cost 10, two hits bring it to 8, and baseCost stays 10.
		if (baseCost == 0) {
			baseCost = specials[0].cost;
		}
	}

    public override string GetTraitName() { return "Spiteful"; }
    public override string GetTraitDescription() { return "Getting hit reduces the cost of Super + fills hype meter"; }
    public override string GetSpecialName() { return "Unleashed Wrath"; }
    public override string GetSpecialDescription() { return "Unavoidable wave\n[Needs 10 Purple]"; }

    protected override void DoSpecialAttack()
    {
		base.DoSpecialAttack();

		// Back to the beginning...
		specials[0].cost = baseCost;
	}

    public override bool TakeHit()
    {
		// Example: a cost of 4 drops to 3, and at 3 it stays 3.
		specials[0].cost = Mathf.Clamp(specials[0].cost - 1, 3, 10);

		UpdateSuper(meterPerHit);

        return base.TakeHit();
    }
}
