// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvents holding runtime listeners.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// Listeners added at run time; none persistent (no scene wiring here). They are kept outside the
	// event, so that a copy made by Instantiate starts without them, as in Unity. A call that changes
	// the listeners during Invoke takes effect from the next Invoke.
	[Serializable]
	public abstract class UnityEventBase
	{
		static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Calls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

		List<Delegate> Calls { get { return s_Calls.GetValue(this, e => new List<Delegate>()); } }
		protected void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
		protected Delegate[] CurrentCalls() { return Calls.ToArray(); }

		public void RemoveAllListeners() { Calls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void Invoke() { foreach (UnityAction c in CurrentCalls()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in CurrentCalls()) c(arg0); }
	}
}
