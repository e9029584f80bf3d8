// Stand-in for UnityEngine.UI (Unity UI): Selectable and the Button, Toggle and Slider controls (state and events, no visuals).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct SpriteState
    {
        public Sprite disabledSprite;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public bool interactable = true;
        public SpriteState spriteState;
        [NonSerialized] Graphic m_TargetGraphic;
        protected bool isPointerInside, isPointerDown;

        public Image image
        {
            // Unity returns only the assigned target graphic, while this stub falls back to the
            // object's own Graphic and caches it.
            get => (m_TargetGraphic != null ? m_TargetGraphic : m_TargetGraphic = GetComponent<Graphic>()) as Image;
            set => m_TargetGraphic = value;
        }

        // 自身可交互，且上方各 CanvasGroup 允许交互
        protected bool IsInteractable() => interactable && CanvasGroup.Allows(transform, g => g.interactable);

        /// <summary>
        /// As in Unity, only the left button counts, but nothing is selected in the event system.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) => isPointerDown |= eventData.button == PointerEventData.InputButton.Left;
        public virtual void OnPointerUp(PointerEventData eventData) => isPointerDown &= eventData.button != PointerEventData.InputButton.Left;
        public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;
        public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
                isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public float minValue
        {
            get => m_MinValue;
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set { m_MaxValue = value; Set(m_Value); }
        }

        public float value
        {
            get => m_Value;
            set => Set(value);
        }

        public float normalizedValue
        {
            get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : (m_Value - m_MinValue) / (m_MaxValue - m_MinValue);
            set => Set(m_MinValue + (m_MaxValue - m_MinValue) * Mathf.Clamp01(value));
        }

        // 夹在 [min, max]（min > max 时反向）；值有变化才通知
        void Set(float input)
        {
            // Reversed bounds are swapped before clamping, so with min 1, max 0 and input 0.5 the
            // value stays 0.5, where Unity's Mathf.Clamp gives 1.
            float v = m_MinValue <= m_MaxValue ? Mathf.Clamp(input, m_MinValue, m_MaxValue) : Mathf.Clamp(input, m_MaxValue, m_MinValue);
            if (v == m_Value)
                return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}
