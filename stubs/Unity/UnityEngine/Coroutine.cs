// Part of the Unity engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal float m_waitUntil;
		internal int m_resumeFrame;
		internal bool m_done;
		internal Coroutine() { }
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
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_until < 0f) m_until = Time.realtimeSinceStartup + waitTime;
				return Time.realtimeSinceStartup < m_until;
			}
		}
		public override void Reset() { m_until = -1f; }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting => !m_predicate();
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting => m_predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		bool m_done;
		Action<AsyncOperation> m_completed;
		public virtual bool isDone => m_done;
		/// <summary>
		/// Progress jumps from 0 straight to 1 when the operation ends, while Unity reports
		/// intermediate progress as the operation runs.
		/// </summary>
		public virtual float progress => isDone ? 1f : 0f;
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed
		{
			add { if (isDone) value(this); else m_completed += value; }
			remove { m_completed -= value; }
		}
		// Stand-in: marks the operation done and fires `completed`; subclasses call it when their work ends.
		public void StandInComplete()
		{
			m_done = true;
			var c = m_completed;
			m_completed = null;
			c?.Invoke(this);
		}
	}
}
