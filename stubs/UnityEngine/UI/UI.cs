// Stand-in for Unity's UI (UnityEngine.UI): widgets that hold their state. Nothing is drawn; a Button's
// onClick.Invoke() is a click, a Toggle's isOn change fires onValueChanged, as in Unity; a pointer's click
// (OnPointerClick) clicks a Button and flips a Toggle.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
    }
    public class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_Fill; } set { m_Fill = Mathf.Clamp01(value); } }
        float m_Fill = 1f;
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
        /// <summary>
        /// Empty in this stub, so the rectangle keeps its size, unlike Unity, which sizes it to the
        /// sprite's own pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;
        public TextAnchor alignment { get; set; }
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) { return new TextGenerationSettings { fontSize = fontSize, lineSpacing = lineSpacing, generationExtents = extents }; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// The stub presses for any pointer button, unlike Unity, which reacts only to the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        /// <summary>A tap flips it, except the one that is on in its group (Unity's group allows no switch-off).</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable && !(isOn && group != null)) isOn = !isOn; }
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group { get; set; }
        bool m_IsOn;
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && group != null) group.TurnOffOthers(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> m_Toggles = new List<Toggle>();
        internal void TurnOffOthers(Toggle on)
        {
            // Only toggles under the group's parent (or under the group itself when it has no
            // parent) are turned off here, and m_Toggles is never filled. In Unity, toggles
            // register with their group wherever they sit in the hierarchy.
            foreach (var t in transform.parent != null ? transform.parent.GetComponentsInChildren<Toggle>(true) : GetComponentsInChildren<Toggle>(true))
                if (t != on && t.group == this) t.isOn = false;
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        float m_Value;
        public float value { get { return m_Value; } set { value = Mathf.Clamp01(value); if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); } }
        public float size { get; set; } = 1f;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        float m_Value;
        public float value { get { return m_Value; } set { value = Mathf.Clamp(value, minValue, maxValue); if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); } }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public bool vertical { get; set; } = true;
        public bool horizontal { get; set; } = true;
        public Scrollbar verticalScrollbar { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        /// <summary>
        /// In this stub both normalized positions are plain stored values, unlike Unity, where they
        /// are read from the content's position and setting them moves the content.
        /// </summary>
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public string text { get; set; } = "";
        public int characterLimit { get; set; }
    }

    public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }
    public class LayoutGroup : UIBehaviour { public TextAnchor childAlignment { get; set; } }
    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandHeight { get; set; } = true;
        public bool childForceExpandWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
    }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}

namespace UnityEngine
{
    public class TextGenerationSettings
    {
        public int fontSize;
        public float lineSpacing;
        public Vector2 generationExtents;
    }

    /// <summary>Estimates text size: one line per line break or per run of characters that fills the width.</summary>
    public class TextGenerator
    {
        public float GetPreferredHeight(string text, TextGenerationSettings s)
        {
            float width = s.generationExtents.x > 0 ? s.generationExtents.x : float.MaxValue;
            int perLine = System.Math.Max(1, (int)(width / System.Math.Max(1, s.fontSize)));
            int lines = 0;
            foreach (var line in (text ?? "").Split('\n')) lines += 1 + line.Length / perLine;
            return lines * s.fontSize * s.lineSpacing;
        }
    }
}
