/*
 * Shows a mode title and a high score, writing the score as its plain integer text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PF_HighscorePanel : MonoBehaviour {

    public TextMeshProUGUI titleLabel;
    public TextMeshProUGUI highScoreLabel;

    public void SetTitle(string mode)
    {
        titleLabel.text = mode;

    }

    public void SetScore(int score)
    {
        highScoreLabel.text = score.ToString();
    }
}
