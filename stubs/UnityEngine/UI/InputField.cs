// Stand-in for UnityEngine.UI (Unity UI): InputField and Dropdown (values, shown text and change events; no keyboard or popup list).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline,
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public Text textComponent;
        public Graphic placeholder;
        public LineType lineType;
        /// <summary>
        /// Nothing in this stub invokes onEndEdit, since no editing session exists.
        /// </summary>
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = "";

        // 文字有变化时更新显示（空文字时显示占位）并通知
        public string text
        {
            get => m_Text;
            set
            {
                // Unlike Unity, which strips newlines and tabs from single-line fields and applies
                // character validation, this stub stores the value as given whatever lineType is.
                value ??= "";
                if (m_Text == value)
                    return;
                m_Text = value;
                if (textComponent != null)
                    textComponent.text = value;
                if (placeholder != null)
                    placeholder.enabled = value.Length == 0;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text) => this.text = text;
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public Text captionText;
        public Text itemText;
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;

        public List<OptionData> options
        {
            get => m_Options;
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        // 夹在选项范围内；无选项或值未变时不动
        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || m_Options.Count == 0)
                    return;
                m_Value = Math.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        void RefreshShownValue()
        {
            if (captionText != null)
                captionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : "";
        }
    }
}
