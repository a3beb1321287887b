// Stand-in for UnityEngine.UI's InputField and Dropdown: the value, its checks (character limit,
// content type) and the events, with the shown text kept in their Text children.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] Text m_TextComponent;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] InputType m_InputType;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        bool focused;

        public string text { get => m_Text; set => SetText(value); }
        public ContentType contentType
        {
            get => m_ContentType;
            set
            {
                // Only the input type follows the content type here, while Unity's setter also
                // sets the line type, keyboard type and character validation.
                m_ContentType = value;
                if (value == ContentType.Password || value == ContentType.Pin) m_InputType = InputType.Password;
                else if (value != ContentType.Custom) m_InputType = value == ContentType.Autocorrected ? InputType.AutoCorrect : InputType.Standard;
                SetText(m_Text);
                ShowText();
            }
        }
        public InputType inputType
        {
            get => m_InputType;
            set { m_InputType = value; m_ContentType = ContentType.Custom; ShowText(); }
        }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable()) focused = true;
        }

        // Ends the edit, as leaving the field does.
        public void DeactivateInputField()
        {
            if (!focused) return;
            focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField();
        }

        public void ForceLabelUpdate() => ShowText();

        protected override void OnDisable() => DeactivateInputField();

        void SetText(string value)
        {
            var sb = new StringBuilder();
            foreach (char c in value ?? "")
            {
                if (m_CharacterLimit > 0 && sb.Length >= m_CharacterLimit) break;
                if (Allowed(sb, c)) sb.Append(c);
            }
            var s = sb.ToString();
            if (s == m_Text) return;
            m_Text = s;
            ShowText();
            m_OnValueChanged.Invoke(m_Text);
        }

        bool Allowed(StringBuilder sb, char c)
        {
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber:
                case ContentType.Pin: return char.IsDigit(c) || (c == '-' && sb.Length == 0);
                case ContentType.DecimalNumber: return char.IsDigit(c) || (c == '-' && sb.Length == 0) || (c == '.' && sb.ToString().IndexOf('.') < 0);
                case ContentType.Alphanumeric: return c < 128 && char.IsLetterOrDigit(c);
                default: return c != '\n' && c != '\t';
            }
        }

        // The label shows the text, masked when it is a password.
        void ShowText()
        {
            // The mask is always '*' in this stub, while Unity uses the field's asteriskChar,
            // which is '*' by default.
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password ? new string('*', m_Text.Length) : m_Text;
        }
    }

    /// <summary>
    /// Clicking does nothing in this stub: no option list opens, and an option is chosen only
    /// through value. Unity's Dropdown shows its list when clicked.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public string text { get => m_Text; set => m_Text = value; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Text m_CaptionText;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        // The caption shows the chosen option.
        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
                m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? "" : "";
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (var s in options) m_Options.Add(new OptionData(s));
            RefreshShownValue();
        }
    }
}
