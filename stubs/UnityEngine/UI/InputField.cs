// Stand-in for Unity's UnityEngine.UI.InputField: holds its text (raising onValueChanged when it changes, showing it in its
// text component) and takes typed characters from Input.inputString while focused; a single line.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IUpdateSelectedHandler, ISubmitHandler, IPointerClickHandler
	{
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[NonSerialized] OnValidateInput m_OnValidateInput;
		[SerializeField] protected string m_Text = string.Empty;
		[NonSerialized] bool m_HasFocus;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }

		public string text { get { return m_Text; } set { SetText(value); } }

		// The value is taken character by character through the validation, as typing would.
		void SetText(string value)
		{
			value = value ?? string.Empty;
			if (m_Text == value) return;
			string result = value;
			if (m_OnValidateInput != null)
			{
				result = string.Empty;
				foreach (char ch in value)
				{
					char c = Validate(result, result.Length, ch);
					if (c != 0) result += c;
				}
			}
			result = result.Replace("\n", "").Replace("\r", "").Replace("\0", "");
			if (m_Text == result) return;
			m_Text = result;
			UpdateLabel();
			m_OnValueChanged.Invoke(m_Text);
		}

		char Validate(string current, int pos, char ch) { return m_OnValidateInput != null ? m_OnValidateInput(current, pos, ch) : ch; }

		void UpdateLabel()
		{
			if (m_TextComponent != null) m_TextComponent.text = m_Text;
			if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
		}

		public void ActivateInputField()
		{
			if (!isActiveAndEnabled) return;
			m_HasFocus = true;
		}

		public void DeactivateInputField() { m_HasFocus = false; }

		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable() && !m_HasFocus) ActivateInputField(); }

		protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }

		// Typed characters go in one by one; backspace removes the last, Return or Escape ends the editing.
		public virtual void OnUpdateSelected(BaseEventData eventData)
		{
			if (!m_HasFocus) return;
			// Escape only ends the editing and keeps the text, whereas by default Unity's
			// InputField puts back the text it had when editing began.
			if (Input.GetKeyDown(KeyCode.Escape)) { DeactivateInputField(); eventData.Use(); return; }
			foreach (char ch in Input.inputString)
			{
				// There is no caret here, so backspace takes off the last character, whereas
				// Unity's removes the one before the caret.
				if (ch == '\b') { if (m_Text.Length > 0) SetText(m_Text.Substring(0, m_Text.Length - 1)); continue; }
				// Return ends the editing without an end-of-edit event, which Unity's InputField
				// raises through onEndEdit.
				if (ch == '\n' || ch == '\r') { DeactivateInputField(); break; }
				char c = Validate(m_Text, m_Text.Length, ch);
				if (c != 0) AppendChar(c);
			}
			eventData.Use();
		}

		void AppendChar(char c)
		{
			string before = m_Text;
			m_Text += c;
			m_Text = m_Text.Replace("\n", "").Replace("\r", "");
			if (m_Text == before) return;
			UpdateLabel();
			m_OnValueChanged.Invoke(m_Text);
		}
	}
}
