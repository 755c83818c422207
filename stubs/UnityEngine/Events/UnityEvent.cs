// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvents holding runtime listeners.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	// Listeners added at run time; none persistent (no scene wiring here). They are kept outside the
	// event, so that a copy made by Instantiate starts without them, as in Unity. A call that changes
	// the listeners during Invoke takes effect from the next Invoke.
	[Serializable]
	public abstract class UnityEventBase
	{
		static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Calls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

		List<Delegate> Calls { get { return s_Calls.GetValue(this, e => new List<Delegate>()); } }
		protected void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
		protected void RemoveCall(Delegate call) { Calls.RemoveAll(d => d.Equals(call)); }
		protected Delegate[] CurrentCalls() { return Calls.ToArray(); }

		public void RemoveAllListeners() { Calls.Clear(); }
		public int GetPersistentEventCount() { return 0; }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }
		public void Invoke() { foreach (UnityAction c in CurrentCalls()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in CurrentCalls()) c(arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in CurrentCalls()) c(arg0, arg1); }
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> c in CurrentCalls()) c(arg0, arg1, arg2); }
	}
}
