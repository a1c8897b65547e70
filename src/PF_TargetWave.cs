/*
 * A PF_Wave that can expire: FireWave sets its lifetime, binds it to a character and cell and
 * plays a scale-in. UpdateWave counts the lifetime down and starts a tween fade that destroys the
 * object when it finishes. A lifetime of zero or less never expires. Crashing spawns a popup
 * before the base handling runs.
 */
using DG.Tweening;
using UnityEngine;

public class PF_TargetWave : PF_Wave {
	public enum TargetType
	{
		POINTS,
		TIME,
		LEVEL,
		MULTI
	}

	public TargetType type;
	public float value;
	public float lifeTime = 0.0f;
	public GameObject crashedPopup;

	//----------------------------------------------------------------------------------------------------------------------------
	public override void UpdateWave() {
		if (lifeTime > 0.0f) {
			lifeTime -= Time.deltaTime;

			if (lifeTime <= 0.0f) {
				FadeWave();
			}
		}

		// Set on every call, including after the fade has begun.
		crashNeedsUpdating = true;
	}

	//----------------------------------------------------------------------------------------------------------------------------
	public void FireWave(PF_Character c, PF_Cell cell, float life)
	{
		lifeTime = life;

		Setup(c);
		SetCell(cell);

		DoScaleAnimation(0.25f, 0.0f);
	}

	//----------------------------------------------------------------------------------------------------------------------------
	public void FadeWave()
	{
		// Flattens the mesh root over half a second; FadeCallback then destroys the object through
		// Factory.
		meshRoot.DOScaleY(0.0f, 0.5f).OnComplete(FadeCallback);
	}

	void FadeCallback()
	{
		Factory.Destroy(gameObject);
	}

	public override void WaveHasBeenCrashed()
	{
		Instantiate(crashedPopup, transform.position, transform.rotation);
		base.WaveHasBeenCrashed();
	}
}
