using UnityEngine;

/// <summary>
/// Keeps an effect alive for a while: enabling the component starts the countdown, and when it
/// runs out the component disables itself and the object goes back to the Factory.
/// </summary>
public class TimedActivation : MonoBehaviour
{
    public float duration = 1.0f;

    private float timer;

    private void OnEnable()
    {
        timer = duration;
    }

    private void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0f)
        {
            enabled = false;
            Factory.Destroy(gameObject);
        }
    }
}
