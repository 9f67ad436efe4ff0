// Part of the Unity engine stand-in.
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started, m_startPending, m_liveEnabled;

		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) => PlayMode.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var r = Messages.InvokeForResult(this, methodName, value) as IEnumerator;
			if (r == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return PlayMode.StartCoroutine(this, r, methodName);
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
		public void StopCoroutine(IEnumerator routine) => PlayMode.StopCoroutines(this, c => c.m_root == routine);
		public void StopCoroutine(Coroutine routine) => PlayMode.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => PlayMode.StopCoroutines(this, c => c.m_methodName == methodName);
		public void StopAllCoroutines() => PlayMode.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => PlayMode.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayMode.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => PlayMode.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => PlayMode.CancelInvoke(this, methodName);
		public bool IsInvoking() => PlayMode.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => PlayMode.IsInvoking(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}
}
