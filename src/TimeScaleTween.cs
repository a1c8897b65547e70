using UnityEngine;

/// <summary>
/// Slow motion for the round-winning hit: Activate drops Time.timeScale to slowTimeScale, and it
/// eases back to 1 over duration seconds of real time. While the game is paused (timeScale 0) the
/// tween waits.
/// </summary>
public class TimeScaleTween : MonoBehaviour
{
    public float slowTimeScale = 0.2f;
    public float duration = 1.5f;

    private float timer;

    public void Activate()
    {
        timer = duration;
        Time.timeScale = slowTimeScale;
    }

    private void Update()
    {
        if (timer <= 0f || Time.timeScale == 0f)
            return;

        timer -= Time.unscaledDeltaTime;
        Time.timeScale = (timer > 0f) ? Mathf.Lerp(1f, slowTimeScale, timer / duration) : 1f;
    }
}
