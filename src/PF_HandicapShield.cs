/*
 * A shield with hit points. TakeHit spends one point per hit and plays the break animation when
 * the last is gone. Activate and Deactivate switch between a full-white and a dimmed sprite,
 * starting or stopping its animation.
 */
using UnityEngine;

public class PF_HandicapShield : MonoBehaviour {
	public SpriteRenderer sprite;

	[SerializeField] private int hp = 1;

	public int HP {
		get {
			return hp;
		}
	}

	private Animation anim;
	private PF_Character.Side side;
	private int position;

	public int Position {
		get {
			return position;
		}
	}

	// Use this for initialization
	void Awake () {
		sprite = GetComponentInChildren<SpriteRenderer>();
		anim = GetComponent<Animation>();
	}

	public void Setup(PF_Character.Side s, int p)
	{
		side = s;
		position = p;
	}

	public void Deactivate()
	{
		sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		anim.Stop();
		// Resets any offset the stopped animation left on the sprite.
		sprite.transform.localPosition = Vector3.zero;
	}

	public void Activate()
	{
		sprite.color = Color.white;
		anim.Play("ShieldActive");
	}

	/// <summary>
	/// With hp 1, the first hit returns true and breaks the shield, and later hits return false.
	/// </summary>
	public bool TakeHit()
	{
		if (hp <= 0) {
			return false;
		}
		hp--;
		if (hp <= 0) {
			Break();
		}
		return true;
	}

	public void Break()
	{
		anim.Play("ShieldBreak");
	}
}
