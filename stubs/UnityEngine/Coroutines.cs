// Stand-in for Unity's coroutines: Coroutine, YieldInstruction and the waits, stepped by the EngineHost's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, Fixed, EndOfFrame }
		internal readonly MonoBehaviour m_Owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly List<Coroutine> waiters = new List<Coroutine>();
		internal bool m_Done;
		internal Phase m_Phase;
		object wait;
		int waitFrame;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			stack.Push(routine);
		}

		internal void Stop()
		{
			m_Done = true;
			EngineHost.s_Coroutines.Remove(this);
		}

		// a coroutine that waits on this one goes on at once
		void Finish()
		{
			Stop();
			foreach (Coroutine w in waiters) if (!w.m_Done && w.wait == this && Object.IsAlive(w.m_Owner)) w.Step();
		}

		// whether this coroutine may go on in the given phase of the frame
		internal bool Ready(Phase phase)
		{
			if (m_Done || phase != m_Phase) return false;
			if (!Object.IsAlive(m_Owner)) { Stop(); return false; }
			if (phase != Phase.Update) return true;
			if (wait is Coroutine c) return c.m_Done;
			if (wait is AsyncOperation op) return op.isDone;
			return Time.frameCount > waitFrame && Time.time >= resumeAt;
		}

		internal void Step()
		{
			while (!m_Done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) { Finish(); return; }
					continue;
				}
				object cur = top.Current;
				wait = null; resumeAt = 0f; waitFrame = Time.frameCount; m_Phase = Phase.Update;
				if (cur is IEnumerator nested) { stack.Push(nested); continue; }
				if (cur is Coroutine co) { if (co.m_Done) continue; wait = co; co.waiters.Add(this); return; }
				if (cur is AsyncOperation op) { if (op.isDone) continue; wait = op; return; }
				if (cur is WaitForSeconds ws) resumeAt = Time.time + ws.m_Seconds;
				else if (cur is WaitForEndOfFrame) m_Phase = Phase.EndOfFrame;
				else if (cur is WaitForFixedUpdate) m_Phase = Phase.Fixed;
				return;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Only stored: Finish completes the operation whatever this holds, while Unity keeps a
		/// scene load short of done until it is true.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;
		internal void Finish()
		{
			m_Done = true;
			completed?.Invoke(this);
		}
	}
}
