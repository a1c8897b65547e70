// Stand-in for Unity's UnityEngine.UI (not Unity): Graphic, Image, Text, Button, Slider, ScrollRect, HorizontalLayoutGroup.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A UI element with a colour and a material; sits on a RectTransform (added with it).</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        protected Color m_Color = Color.white;
        protected Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        static Material s_Default;
        /// <summary>The shared material of graphics that have none of their own.</summary>
        public static Material defaultGraphicMaterial { get { return s_Default ?? (s_Default = new Material { name = "Default UI Material" }); } }
        public virtual Material material { get { return m_Material ?? defaultGraphicMaterial; } set { m_Material = value; } }
        public virtual Material materialForRendering { get { return material; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    /// <summary>Shows a sprite, optionally filled in part (fillAmount 0..1).</summary>
    public class Image : Graphic
    {
        public enum FillMethod { Horizontal = 0, Vertical = 1 }

        float fill = 1f;
        public Sprite sprite;
        public int fillOrigin;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        /// <summary>Sizes the element to its sprite, which has no size here.</summary>
        public void SetNativeSize() { if (sprite != null && rectTransform != null) rectTransform.sizeDelta = Vector2.zero; }
    }

    public class Text : Graphic
    {
        protected string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    /// <summary>onClick runs on a pointer click while active.</summary>
    public class Button : UIBehaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive()) onClick.Invoke(); }
    }

    /// <summary>A value from 0 to 1; setting a new value raises onValueChanged.</summary>
    public class Slider : UIBehaviour
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public virtual float value
        {
            get { return m_Value; }
            set { float v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
        }
    }

    /// <summary>Nothing scrolls; content is the scrolled RectTransform.</summary>
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }

    /// <summary>Lays nothing out; children are not moved.</summary>
    public class HorizontalLayoutGroup : UIBehaviour { }
}
