/*
 * Relays calls made by name on this object to the matching methods on the assigned character, and
 * plays clips from its own sound list by index, so character must be assigned before any relay
 * runs.
 */
using UnityEngine;

public class PF_CallbackReceiver : MonoBehaviour
{
	public PF_Character character;
    public AudioClip[] characterSounds;

	void AttackEnter () {
		character.AttackEnter();
	}
	
	void AttackFrame () {
		character.Attack();
	}

	void AttackExit () {
		character.AttackCallback ();
	}

	void SpecialExit() {
		character.SpecialCallback ();
	}

	void SuperEnter() {
		character.SuperEnter ();
	}

	void SuperFrame() {
		character.SuperFrame ();
	}

	void SuperExit() {
		character.SuperCallback();
	}

	void HitEnter() {
		character.HitEnter();
	}

	void HitExit() {
		character.HitCallback ();
	}

	void ResetFacing() {
		character.UpdateFacing ();
	}

	void SetFacingLeft() {
		character.SetFacingLeft ();
	}

	void SetFacingRight() {
		character.SetFacingRight ();
	}

    void FootstepSound() {
        
    }

    void PlaySound(int index) {
        // The index must fall inside characterSounds, and the clip plays at this object's position
        // rather than the character's.
        AudioManager.PlayOneShot(characterSounds[index], true, transform.position, true);
    }

	void CharacterAction(int index = 0) {
		character.CharacterAnimationAction(index);
	}
}
