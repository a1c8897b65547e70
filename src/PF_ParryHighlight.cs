/*
 * Shows a highlight over a character. Setup flips it for the left side, plays its sound at the
 * effects volume, copies the palette texture and parents it to the character's sprite. LateUpdate
 * then copies the sprite after animation has updated it.
 */
using UnityEngine;

public class PF_ParryHighlight : MonoBehaviour 
{
    public SpriteRenderer maskSprite;
    private PF_Character owner;
    private AudioSource myAudio;

    public void Setup(PF_Character c)
    {
        owner = c;

        if (c.MySide == PF_Character.Side.LEFT)
            transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);

        myAudio = GetComponent<AudioSource>();

		myAudio.volume = AudioManager.SfxVolume;
        myAudio.Play();
        
        //Copy the material
        maskSprite.material.SetTexture("_PaletteTex", c.palettes[c.SelectedPalette].material.GetTexture("_PaletteTex"));
        transform.SetParent(c.Sprite.transform);
        //Move to the character sprite and enable dynamic highlighting
        
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;   
    }

    private void LateUpdate()
    {
        maskSprite.sprite = owner.Sprite.sprite;
    }
}
