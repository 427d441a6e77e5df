/*
 * Stand-in for Unity's UI: UnityEngine.Events (UnityEvent, UnityAction), UnityEngine.EventSystems
 * (the pointer handler interfaces) and UnityEngine.UI (Graphic, Image, RawImage, Text, Button,
 * InputField, Slider, Outline) plus CanvasRenderer. Nothing is drawn: the host's show reads them.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) Player.Call(() => call());
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) Player.Call(() => call(arg0));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
}

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        float alpha = 1;

        public void SetAlpha(float alpha) { this.alpha = alpha; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public void SetNativeSize()
        {
            // Sizes to the sprite's whole texture in pixels; Unity's Image uses the sprite's rect
            // scaled by its pixels-per-unit ratio, and also sets anchorMax to anchorMin.
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; } = 14;

        /// <summary>A plain estimate: half the font size for each character.</summary>
        public float preferredWidth { get { return (text ?? string.Empty).Length * fontSize * 0.5f; } }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class InputField : Behaviour
    {
        public class OnChangeEvent : UnityEvent<string> { }

        string m_text = string.Empty;

        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();

        public string text
        {
            get { return m_text; }
            set
            {
                string v = value ?? string.Empty;
                if (v == m_text) return;
                m_text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float> { }

        float m_value;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float value
        {
            get { return m_value; }
            set
            {
                // Always clamped to 0..1 here; Unity's Slider clamps to its minValue and maxValue,
                // 0 and 1 by default, and can round to whole numbers.
                float v = Mathf.Clamp01(value);
                if (v == m_value) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Outline : Behaviour
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    }
}
