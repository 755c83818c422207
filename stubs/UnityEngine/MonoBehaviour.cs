// Stand-in for Unity's UnityEngine.MonoBehaviour: the lifecycle state, Invoke by name and coroutines.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public partial class MonoBehaviour
	{
		[NonSerialized] internal bool m_Awoken, m_EnabledCalled, m_Started;

		internal void Activate()
		{
			if (!m_Awoken)
			{
				m_Awoken = true;
				EngineHost.CallMessage(this, "Awake");
			}
			if (m_Enabled && !m_EnabledCalled && !m_Destroyed && m_GameObject.activeInHierarchy) CallOnEnable();
		}

		internal void CallOnEnable()
		{
			m_EnabledCalled = true;
			EngineHost.CallMessage(this, "OnEnable");
			if (!m_Started) EngineHost.QueueStart(this);
		}

		// Invoke: called by name after a delay (scaled time), also while disabled
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { EngineHost.s_Invokes.RemoveAll(i => i.target == this && i.method == methodName); }
		public bool IsInvoking(string methodName) { return EngineHost.s_Invokes.Any(i => i.target == this && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (m_Destroyed || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			EngineHost.s_Coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.s_Coroutines.ToArray()) if (c.m_Owner == this) c.Stop();
		}
	}
}
