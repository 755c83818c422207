// Stand-in for Unity's UnityEngine.UI.InputField: holds its text (raising onValueChanged when it changes), takes typed
// characters from Input.inputString while focused, and raises onEndEdit when editing ends.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IUpdateSelectedHandler, ISubmitHandler, IPointerClickHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum InputType { Standard, AutoCorrect, Password }
		public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] ContentType m_ContentType = ContentType.Standard;
		[SerializeField] InputType m_InputType = InputType.Standard;
		[SerializeField] LineType m_LineType = LineType.SingleLine;
		[SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
		[SerializeField] int m_CharacterLimit;
		[SerializeField] bool m_ReadOnly;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[NonSerialized] OnValidateInput m_OnValidateInput;
		[SerializeField] protected string m_Text = string.Empty;
		[NonSerialized] bool m_HasFocus;
		[NonSerialized] bool m_WasCanceled;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
		public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
		public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }
		public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
		public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
		public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
		public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }
		public bool isFocused { get { return m_HasFocus; } }
		public bool wasCanceled { get { return m_WasCanceled; } }
		public int caretPosition { get { return m_Text.Length; } set { } }

		// Shortening the limit cuts the text.
		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set { m_CharacterLimit = Math.Max(0, value); if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit); }
		}

		public string text { get { return m_Text; } set { SetText(value, true); } }
		public void SetTextWithoutNotify(string input) { SetText(input, false); }

		// The value is taken character by character through the validation, as typing would.
		void SetText(string value, bool sendCallback)
		{
			value = value ?? string.Empty;
			if (m_Text == value) return;
			string result = value;
			if (m_OnValidateInput != null || m_CharacterValidation != CharacterValidation.None)
			{
				result = string.Empty;
				foreach (char ch in value)
				{
					char c = Validate(result, result.Length, ch);
					if (c != 0) result += c;
				}
			}
			if (!multiLine) result = result.Replace("\n", "").Replace("\r", "").Replace("\0", "");
			if (m_CharacterLimit > 0 && result.Length > m_CharacterLimit) result = result.Substring(0, m_CharacterLimit);
			if (m_Text == result) return;
			m_Text = result;
			UpdateLabel();
			if (sendCallback) m_OnValueChanged.Invoke(m_Text);
		}

		char Validate(string current, int pos, char ch)
		{
			if (m_OnValidateInput != null) return m_OnValidateInput(current, pos, ch);
			switch (m_CharacterValidation)
			{
				case CharacterValidation.Integer: return char.IsDigit(ch) || (ch == '-' && pos == 0 && !current.Contains("-")) ? ch : '\0';
				case CharacterValidation.Decimal: return char.IsDigit(ch) || (ch == '-' && pos == 0) || (ch == '.' && !current.Contains(".")) ? ch : '\0';
				case CharacterValidation.Alphanumeric: return char.IsLetterOrDigit(ch) ? ch : '\0';
				case CharacterValidation.Name: return char.IsLetter(ch) || ch == ' ' || ch == '\'' || ch == '-' ? ch : '\0';
				case CharacterValidation.EmailAddress: return char.IsLetterOrDigit(ch) || "@.-_!#$%&'*+/=?^`{|}~".IndexOf(ch) >= 0 ? ch : '\0';
			}
			return ch;
		}

		public void ForceLabelUpdate() { UpdateLabel(); }

		void UpdateLabel()
		{
			if (m_TextComponent != null) m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
			if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
		}

		public void ActivateInputField()
		{
			if (m_ReadOnly || !isActiveAndEnabled) return;
			m_HasFocus = true;
			m_WasCanceled = false;
		}

		public void DeactivateInputField()
		{
			if (!m_HasFocus) return;
			m_HasFocus = false;
			m_OnEndEdit.Invoke(m_Text);
		}

		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable() && !m_HasFocus) ActivateInputField(); }

		protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }

		// Typed characters go in one by one; backspace removes the last, Return ends single-line editing, Escape cancels it.
		public virtual void OnUpdateSelected(BaseEventData eventData)
		{
			if (!m_HasFocus) return;
			if (Input.GetKeyDown(KeyCode.Escape)) { m_WasCanceled = true; DeactivateInputField(); eventData.Use(); return; }
			foreach (char ch in Input.inputString)
			{
				if (ch == '\b') { if (m_Text.Length > 0) SetText(m_Text.Substring(0, m_Text.Length - 1), true); continue; }
				if ((ch == '\n' || ch == '\r') && m_LineType != LineType.MultiLineNewline) { DeactivateInputField(); break; }
				if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit) continue;
				char c = Validate(m_Text, m_Text.Length, ch);
				if (c != 0) AppendChar(c);
			}
			eventData.Use();
		}

		void AppendChar(char c)
		{
			string before = m_Text;
			m_Text += c;
			if (!multiLine) m_Text = m_Text.Replace("\n", "").Replace("\r", "");
			if (m_Text == before) return;
			UpdateLabel();
			m_OnValueChanged.Invoke(m_Text);
		}
	}
}
