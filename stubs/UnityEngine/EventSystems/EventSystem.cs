// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: keeps the selected object, runs its input module, asks the raycasters.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();

		public static EventSystem current
		{
			get { s_Systems.RemoveAll(s => s == null); return s_Systems.Count > 0 ? s_Systems[0] : null; }
			set { if (s_Systems.Remove(value)) s_Systems.Insert(0, value); }
		}

		[SerializeField] GameObject m_FirstSelected;
		[SerializeField] bool m_sendNavigationEvents = true;
		[NonSerialized] GameObject m_CurrentSelected;
		[NonSerialized] BaseInputModule m_CurrentInputModule;
		[NonSerialized] bool m_SelectionGuard;
		[NonSerialized] BaseEventData m_DummyData;

		public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
		public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
		public bool alreadySelecting { get { return m_SelectionGuard; } }

		BaseEventData baseEventDataCache { get { return m_DummyData ?? (m_DummyData = new BaseEventData(this)); } }

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, baseEventDataCache); }

		// The old selection gets OnDeselect and the new one OnSelect; selecting from inside one of
		// those calls is refused with an error, as in Unity.
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			if (selected == m_CurrentSelected) { m_SelectionGuard = false; return; }
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			m_SelectionGuard = false;
		}

		// Every active raycaster's hits, the topmost first.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			BaseRaycaster.s_Raycasters.RemoveAll(r => r == null);
			foreach (BaseRaycaster r in BaseRaycaster.s_Raycasters.ToArray())
				if (r.IsActive()) r.Raycast(eventData, raycastResults);
			// Unity's comparer also weighs camera depth, render order priority, sorting layer and
			// distance; this order leaves them out.
			raycastResults.Sort((a, b) =>
			{
				if (a.module != b.module && a.module.sortOrderPriority != b.module.sortOrderPriority) return b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
				if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
				if (a.depth != b.depth) return b.depth.CompareTo(a.depth);
				return a.index.CompareTo(b.index);
			});
		}

		protected override void OnEnable() { base.OnEnable(); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
		protected override void OnDisable()
		{
			if (m_CurrentInputModule != null) { m_CurrentInputModule.DeactivateModule(); m_CurrentInputModule = null; }
			s_Systems.Remove(this);
			base.OnDisable();
		}

		// The first enabled input module on this object is made current (selecting the first
		// selected object) and processes its input once a frame.
		protected virtual void Update()
		{
			if (current != this) return;
			BaseInputModule module = null;
			foreach (BaseInputModule m in GetComponents<BaseInputModule>())
			{
				m.UpdateModule();
				if (module == null && m.IsActive() && m.ShouldActivateModule()) module = m;
			}
			if (module != m_CurrentInputModule)
			{
				if (m_CurrentInputModule != null) m_CurrentInputModule.DeactivateModule();
				m_CurrentInputModule = module;
				if (module != null) module.ActivateModule();
			}
			if (m_CurrentInputModule != null) m_CurrentInputModule.Process();
		}

		/// <summary>
		/// Unity's text goes on with the current input module's own text, or a note that there is
		/// none; here only the selection is given.
		/// </summary>
		public override string ToString() { return "<b>Selected:</b>" + currentSelectedGameObject; }
	}
}
