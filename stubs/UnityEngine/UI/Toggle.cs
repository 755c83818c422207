// Stand-in for Unity's UnityEngine.UI.Toggle and ToggleGroup: isOn raises onValueChanged when it changes; a group keeps
// at most one of its toggles on (and one always on unless allowSwitchOff).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField] ToggleGroup m_Group;
		[SerializeField] bool m_IsOn;

		public ToggleGroup group
		{
			get { return m_Group; }
			set { SetToggleGroup(value, true); }
		}

		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

		// Leaves the old group and joins the new one while enabled; joining switched on turns the group's others off.
		void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
			if (setMemberValue) m_Group = newGroup;
			if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
			if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
		}

		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			bool inGroup = m_Group != null && m_Group.isActiveAndEnabled && IsActive();
			// The last toggle on in a group that must keep one on cannot be switched off.
			if (!value && inGroup && !m_Group.allowSwitchOff && !m_Group.ActiveToggles().Any(t => t != this)) return;
			m_IsOn = value;
			if (value && inGroup) m_Group.NotifyToggleOn(this, sendCallback);
			PlayEffect();
			if (sendCallback) onValueChanged.Invoke(m_IsOn);
		}

		void PlayEffect()
		{
			if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetToggleGroup(m_Group, false);
			PlayEffect();
		}

		protected override void OnDisable()
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
			base.OnDisable();
		}

		void InternalToggle()
		{
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		[NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

		// Every other toggle of the group is switched off.
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t == toggle) continue;
				if (sendCallback) t.isOn = false;
				else t.SetIsOnWithoutNotify(false);
			}
		}

		public bool AnyTogglesOn() { return m_Toggles.Exists(t => t != null && t.isOn); }
		public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(t => t != null && t.isOn); }
		public Toggle GetFirstActiveToggle() { return ActiveToggles().FirstOrDefault(); }

		// One toggle on, unless switching all off is allowed: the first on is kept.
		public void EnsureValidState()
		{
			m_Toggles.RemoveAll(t => t == null);
			if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
			{
				m_Toggles[0].isOn = true;
				NotifyToggleOn(m_Toggles[0]);
			}
			Toggle first = GetFirstActiveToggle();
			if (first != null) NotifyToggleOn(first);
		}

		protected override void Start() { EnsureValidState(); base.Start(); }
		protected override void OnEnable() { EnsureValidState(); base.OnEnable(); }
	}
}
