using UnityEngine;

/// <summary>
/// Side character that never spawns wild blocks, ignores stuns and always reports no interruption.
/// </summary>
public class PF_Character_Environment : PF_Character
{

    public override CharacterType GetCharacterType() { return CharacterType.ENVIRONMENT; }

    public void ShowSprite(bool s) {
        Sprite.enabled = s;
    }

    public override void Spawn(Vector2 vect)
    {
        // Zeroed before base.Spawn runs.
        WildChance = 0; // No wild blocks spawned from this guy ever
        base.Spawn(vect);
    }

    public override void Stun(float duration) { /* Unaffected by stun */ }

    public override void UpdateWildChance() { WildChance = 0; /* No wild blocks from this guy ever! */ }

    protected override bool AttackInterruptCheck()
    {
        return false;
    }
}
