// Stand-in for TextMesh Pro (TMPro): keeps a label's text and alignment for this game. It is not TextMesh Pro.
using UnityEngine;

namespace TMPro
{
    /// <summary>Horizontal and vertical placement of a label's text (the value as TMP numbers it).</summary>
    public enum TextAlignmentOptions { TopLeft = 257 }

    /// <summary>A UI label. Colour, rectTransform and enabled come from Graphic; the text is kept as
    /// assigned, rich-text tags included.</summary>
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public string text { get { return m_text; } set { m_text = value; } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }
    }
}
