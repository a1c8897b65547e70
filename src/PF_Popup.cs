/*
 * Holds one popup's text, its stacking height and its remaining lifetime; PF_PopupGroup counts
 * LifeTime down each frame and destroys the popup when it reaches zero.
 */
using UnityEngine;

public class PF_Popup : MonoBehaviour
{
    public TMPro.TextMeshProUGUI popupText;
    private float lifeTime;
    private float height;

    public float Height
    {
        get
        {
            return height;
        }
    }

    public float LifeTime
    {
        get
        {
            return lifeTime;
        }

        set
        {
            lifeTime = value;
        }
    }

    public void Setup(string text, float h, float life)
    {
        popupText.text = text;
        height = h;
        lifeTime = life;
    }
}
