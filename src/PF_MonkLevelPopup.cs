using UnityEngine;
using TMPro;
using I2.Loc;

/// <summary>
/// Shows the monk's new level over his head after a level-up, then removes itself.
/// </summary>
public class PF_MonkLevelPopup : MonoBehaviour
{
    public TextMeshProUGUI levelLabel;
    public float lifetime = 1.0f;

    private float timer;

    public void SetLevel(int level)
    {
        levelLabel.text = LocalizationManager.GetTranslation("GENERAL_LEVEL") + " " + level;
        timer = lifetime;
    }

    private void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0f)
            Destroy(gameObject);
    }
}
