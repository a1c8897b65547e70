/*
 * Copies a character's current sprite and facing onto its own renderer every frame; SetTarget must
 * run before the first Update.
 */
using UnityEngine;

public class PF_GhostAfterImage : MonoBehaviour 
{
    public SpriteRenderer sprite;
    private PF_Character target;

    public void SetTarget(PF_Character c)
    {
        target = c;
    }

    private void Update()
    {
        sprite.sprite = target.Sprite.sprite;
        sprite.flipX = target.Sprite.flipX;
    }
}
