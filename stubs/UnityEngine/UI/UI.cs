// Stand-in for Unity's UnityEngine.UI (not Unity): Graphic, Image, Text, Selectable, Button, Slider, ScrollRect, HorizontalLayoutGroup.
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
        public bool raycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        static Material s_Default;
        /// <summary>The shared material of graphics that have none of their own.</summary>
        public static Material defaultGraphicMaterial { get { return s_Default ?? (s_Default = new Material { name = "Default UI Material" }); } }
        public virtual Material material { get { return m_Material ?? defaultGraphicMaterial; } set { m_Material = value; } }
        public virtual Material materialForRendering { get { return material; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public virtual void SetNativeSize() { }
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetLayoutDirty() { }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
        public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    /// <summary>Shows a sprite, optionally filled in part (fillAmount 0..1).</summary>
    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public enum OriginHorizontal { Left = 0, Right = 1 }
        public enum OriginVertical { Bottom = 0, Top = 1 }

        float fill = 1f;
        public Sprite sprite, overrideSprite;
        public Type type;
        public FillMethod fillMethod = FillMethod.Radial360;
        public int fillOrigin;
        public bool fillClockwise = true, fillCenter = true, preserveAspect;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public override void SetNativeSize() { if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size; }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public class Text : MaskableGraphic
    {
        protected string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize = 14;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool supportRichText = true, resizeTextForBestFit;
        public float lineSpacing = 1f;
    }

    /// <summary>Something the player can select and use.</summary>
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public virtual bool IsInteractable() { return interactable; }
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    /// <summary>onClick runs on a pointer click or submit while interactable and active.</summary>
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        void Press() { if (IsActive() && IsInteractable()) onClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    /// <summary>A value between minValue and maxValue; setting a new value raises onValueChanged.</summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float m_Value;
        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();

        float Clamp(float v) { v = Mathf.Clamp(v, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue)); return wholeNumbers ? Mathf.Round(v) : v; }
        public virtual float value
        {
            get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { float v = Clamp(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
        }
        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }
        public virtual void SetValueWithoutNotify(float input) { m_Value = Clamp(input); }
    }

    /// <summary>Scroll position state; content is the scrolled RectTransform.</summary>
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true, inertia = true;
        public float scrollSensitivity = 1f;
        public Vector2 velocity;
        public Vector2 normalizedPosition { get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); } set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; } }
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1f;
        public void StopMovement() { velocity = Vector2.zero; }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    /// <summary>Layout settings only; children are not moved.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth = true, childControlHeight = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
