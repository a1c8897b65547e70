/*
 * Identifies the scientist character type and returns fixed display names and descriptions for its
 * trait and special; any gameplay behavior is inherited from PF_Character.
 */
using UnityEngine;

public class PF_Character_Scientist : PF_Character 
{
    public override CharacterType GetCharacterType()
    {
        return CharacterType.SCIENTIST;
    }

    public override string GetTraitName()
    {
        return "Reactive Scrambler";
    }

    public override string GetTraitDescription()
    {
        return "Scrambles opponent's board after being hit";
    }

    public override string GetSpecialName()
    {
        return "Reverse Polarity";
    }

    public override string GetSpecialDescription()
    {
        return "Reverses opponent's waves";
    }
}
