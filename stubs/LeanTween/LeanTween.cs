// Stand-in for the outside library LeanTween: only the members the project calls, written from its callers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
	internal GameObject target;
	internal bool hasTarget;
	internal float from, to, time, passed;
	internal Action<float> onUpdate;
	internal Action onComplete;
}

public static class LeanTween
{
	class Runner : MonoBehaviour
	{
		void Update()
		{
			foreach (LTDescr d in tweens.ToArray())
			{
				if (d.hasTarget && d.target == null) { tweens.Remove(d); continue; }
				d.passed += Time.deltaTime;
				float t = d.time <= 0f ? 1f : Mathf.Clamp01(d.passed / d.time);
				if (d.onUpdate != null) d.onUpdate(Mathf.Lerp(d.from, d.to, t));
				if (t >= 1f)
				{
					tweens.Remove(d);
					if (d.onComplete != null) d.onComplete();
				}
			}
		}
	}

	/// <summary>
	/// The tween list grows without a cap, whereas LeanTween's init sets aside a fixed number of
	/// tween slots.
	/// </summary>
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static Runner runner;

	public static void init()
	{
		if (runner == null)
		{
			tweens.Clear();
			GameObject go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
	}

	static LTDescr add(GameObject target, float time, Action<float> onUpdate, float from, float to, Action onComplete)
	{
		init();
		LTDescr d = new LTDescr { target = target, hasTarget = target != null, time = time, onUpdate = onUpdate, from = from, to = to, onComplete = onComplete };
		tweens.Add(d);
		return d;
	}

	public static LTDescr delayedCall(float delayTime, Action callback) { return add(null, delayTime, null, 0f, 0f, callback); }

	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback) { return add(gameObject, delayTime, null, 0f, 0f, callback); }

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) { return add(gameObject, time, callOnUpdate, from, to, null); }

	public static LTDescr alphaCanvas(CanvasGroup group, float to, float time) { return add(group.gameObject, time, a => group.alpha = a, group.alpha, to, null); }

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Vector3 from = gameObject.transform.position;
		return add(gameObject, time, t => gameObject.transform.position = Vector3.Lerp(from, to, t), 0f, 1f, null);
	}

	public static LTDescr moveY(GameObject gameObject, float to, float time)
	{
		Transform tr = gameObject.transform;
		return add(gameObject, time, y => tr.position = new Vector3(tr.position.x, y, tr.position.z), tr.position.y, to, null);
	}

	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		Vector3 from = gameObject.transform.eulerAngles;
		return add(gameObject, time, t => gameObject.transform.eulerAngles = new Vector3(Mathf.LerpAngle(from.x, to.x, t), Mathf.LerpAngle(from.y, to.y, t), Mathf.LerpAngle(from.z, to.z, t)), 0f, 1f, null);
	}

	public static LTDescr rotateY(GameObject gameObject, float to, float time)
	{
		Transform tr = gameObject.transform;
		float from = tr.eulerAngles.y;
		return add(gameObject, time, t => tr.eulerAngles = new Vector3(tr.eulerAngles.x, Mathf.LerpAngle(from, to, t), tr.eulerAngles.z), 0f, 1f, null);
	}

	public static void cancel(GameObject gameObject) { tweens.RemoveAll(d => d.hasTarget && d.target == gameObject); }
}
