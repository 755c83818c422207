// Stand-in for Unity's UnityEngine.Component and Behaviour: the part of a GameObject, and its enabled flag.
using System;

namespace UnityEngine
{
	public partial class Component
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		// Destroy(component): OnDisable, OnDestroy, then gone from its GameObject
		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			// Unity refuses to destroy a Transform and logs an error, but here the whole
			// GameObject is destroyed with it.
			if (this is Transform) { m_GameObject.DestroyNow(); return; }
			if (this is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				if (mb.m_EnabledCalled) { mb.m_EnabledCalled = false; EngineHost.CallMessage(mb, "OnDisable"); }
				if (mb.m_Awoken) EngineHost.CallMessage(mb, "OnDestroy");
			}
			m_GameObject.m_Components.Remove(this);
			MarkDestroyed();
		}

		internal void MarkDestroyed()
		{
			m_Destroyed = true;
			EngineHost.UnregisterObject(this);
		}
	}

	public partial class Behaviour
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && mb.m_Awoken && !m_Destroyed && m_GameObject.activeInHierarchy)
				{
					if (value && !mb.m_EnabledCalled) mb.CallOnEnable();
					else if (!value && mb.m_EnabledCalled) { mb.m_EnabledCalled = false; EngineHost.CallMessage(mb, "OnDisable"); }
				}
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }
	}
}
