/*
 * ScriptableObject asset, created from the asset menu, that holds a palette's display name,
 * material, sprite, description, character type and level requirement.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "WaveCrash!!/Character Palette")]
public class PF_CharacterPalette : ScriptableObject
{
    public string displayName;
    public Material material;
    public Sprite displaySprite;
    public string description;
    public PF_Character.CharacterType character;

    int levelRequired;
    public int LevelRequired
    {
        get { return levelRequired; }
        set { levelRequired = value; }
    }


}
