/*
 * Writes a multiplier with one decimal and an X, so 1.5 gives 1.5X and 2 gives 2.0X. When animate
 * is set, it also punches the root's scale by 0.2 for 0.3 seconds, and the scale settles back to
 * where it started.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class PF_MultiDisplay : MonoBehaviour
{
    public TextMeshProUGUI multiLabel;
    public Transform multiRoot;

    public void SetMulti(float multiplier, bool animate = false)
    {
        multiLabel.text = multiplier.ToString("0.0") + "X";

        if(animate)
        {
            multiRoot.DOPunchScale(new Vector3(.2f, .2f, .2f), .3f, 1, 0);
        }
    }
}
