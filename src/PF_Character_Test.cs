/*
 * Identifies the test character type and returns fixed display names and descriptions for its
 * trait and special; any gameplay behavior is inherited from PF_Character.
 */
using UnityEngine;

public class PF_Character_Test : PF_Character 
{
    public override CharacterType GetCharacterType()
    {
        return CharacterType.TEST;
    }

    public override string GetTraitName()
    {
        return "Long Reach";
    }

    public override string GetTraitDescription()
    {
        return "Can use blocks on opponent's side, but needs 4 blocks to attack.";
    }

    public override string GetSpecialName()
    {
        return "Replicate";
    }

    public override string GetSpecialDescription()
    {
        return "Create super waves to counter enemy waves";
    }
}
