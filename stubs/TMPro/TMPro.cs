// Stand-in for TextMesh Pro (TMPro): text, dropdown and input field components that hold their values and raise their events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_Text = string.Empty;

        public virtual string text { get => m_Text; set => m_Text = value ?? string.Empty; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>A dropdown: holds its options; setting value to a new index shows that option in the caption and raises onValueChanged.</summary>
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }

            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private int m_Value;

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public TMP_Text captionText { get; set; }

        /// <summary>Whether the list was opened by Show (nothing is drawn).</summary>
        public bool IsExpanded { get; private set; }

        public int value
        {
            get => m_Value;
            set
            {
                int next = options.Count == 0 ? 0 : Math.Clamp(value, 0, options.Count - 1);
                if (m_Value == next) return;
                m_Value = next;
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null)
                captionText.text = m_Value >= 0 && m_Value < options.Count ? options[m_Value].text ?? string.Empty : string.Empty;
        }

        public void AddOptions(List<string> texts)
        {
            foreach (var t in texts) options.Add(new OptionData(t));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void Show()
        {
            if (IsActive() && IsInteractable()) IsExpanded = true;
        }
    }

    /// <summary>A text input field: setting text raises onValueChanged; being selected raises onSelect and starts an edit; losing the selection ends it (onEndEdit).</summary>
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class SelectionEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;
        private int m_CharacterLimit;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SelectionEvent onSelect { get; set; } = new SelectionEvent();
        public TMP_Text textComponent { get; set; }
        private bool isFocused;

        /// <summary>Maximum length of the text (0: no limit); a new limit cuts the current text.</summary>
        public int characterLimit
        {
            get => m_CharacterLimit;
            set { m_CharacterLimit = Math.Max(0, value); text = m_Text; }
        }

        public string text
        {
            get => m_Text;
            set
            {
                string next = value ?? string.Empty;
                if (m_CharacterLimit > 0 && next.Length > m_CharacterLimit) next = next.Substring(0, m_CharacterLimit);
                if (m_Text == next) return;
                m_Text = next;
                if (textComponent != null) textComponent.text = next;
                onValueChanged.Invoke(next);
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            onSelect.Invoke(m_Text);
            if (IsActive() && IsInteractable()) isFocused = true;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            if (isFocused)
            {
                isFocused = false;
                onEndEdit.Invoke(m_Text);
            }
            base.OnDeselect(eventData);
        }
    }
}
