/*
 * Shows one option's value text and its left and right arrows, and gives the text a short
 * punch-scale pop when the value changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PF_GameOptionsIndicator : MonoBehaviour
{
    public GameObject leftArrow;
    public GameObject rightArrow;
    public TextMeshProUGUI valueText;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void UpdateArrows(bool left, bool right)
    {
        leftArrow.SetActive(left);
        rightArrow.SetActive(right);
    }

    public void UpdateValue(string value, bool anim = true)
    {
        valueText.text = value;

        if (anim)
        {
            // Killing the running tween and resetting the scale keeps quick repeated changes from
            // stacking, so the text settles back at scale 1.
            valueText.rectTransform.DOKill();
            valueText.rectTransform.localScale = Vector3.one;
            valueText.rectTransform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 4);
        }

    }
}
