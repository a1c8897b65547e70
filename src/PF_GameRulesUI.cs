/*
 * Copies the match rules that the options menu left in GameManager.TransferData into four labels,
 * skipping any key that is not present.
 */
using UnityEngine;
using TMPro;

public class PF_GameRulesUI : MonoBehaviour
{
    public TextMeshProUGUI timeLabel;
    public TextMeshProUGUI pointsLabel;
    public TextMeshProUGUI speedLabel;
    public TextMeshProUGUI maxLabel;

    public void UpdateValues()
    {
        if (GameManager.TransferData.ContainsKey("RoundTimeLimit"))
        {
            // Convert unboxes the stored int, and GetStringFromValue shows -1 (no time limit) as
            // ENDLESS.
            timeLabel.text = PF_GameModeOptionsUI.GetStringFromValue(System.Convert.ToInt32(GameManager.TransferData["RoundTimeLimit"]));
        }
        if (GameManager.TransferData.ContainsKey("PointsToWin"))
        {
            pointsLabel.text = GameManager.TransferData["PointsToWin"].ToString();
        }
        if (GameManager.TransferData.ContainsKey("StartingSpeed"))
        {
            speedLabel.text = GameManager.TransferData["StartingSpeed"].ToString();
        }
        if (GameManager.TransferData.ContainsKey("MaxSpeed"))
        {
            maxLabel.text = GameManager.TransferData["MaxSpeed"].ToString();
        }
    }
}
