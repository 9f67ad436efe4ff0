// Part of the Unity engine stand-in: the play-mode message loop that the player and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine.StandIn
{
	/// <summary>
	/// Drives play mode from static lists of objects, behaviours, scriptables, coroutines, invokes
	/// and pending destroys. Each Frame advances Time by Step, then runs Start, the fixed steps,
	/// Update, invokes, coroutines, the editor update, LateUpdate, OnGUI and end-of-frame
	/// coroutines, and finally destroys the objects that are due. Reset destroys every root and
	/// scriptable, then clears the lists along with Time, Input and Resources state, so each test
	/// starts fresh.
	/// </summary>
	public static class PlayMode
	{
		// Seconds that one frame advances Time.time by (deterministic runs).
		public static float Step { get; set; } = 1f / 30f;
		// When true, Frame() sleeps so that frames follow the wall clock at Step seconds each.
		public static bool Pace { get; set; }
		// The IMGUI owner may set this: it gets the pass that calls every OnGUI and runs it once per GUI event.
		public static Action<Action> GuiRunner { get; set; }
		// Set by Application.Quit (the editor ignores Quit in play mode; the player may stop on it).
		public static bool QuitRequested { get; internal set; }

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<ScriptableObject> s_scriptables = new List<ScriptableObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
		static readonly HashSet<Object> s_dying = new HashSet<Object>();
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		static double s_nextFrameAt;
		static int s_fixedCount;
		static bool s_inEndOfFrame;

		class InvokeEntry { public MonoBehaviour target; public string method; public float time, repeat; }
		enum Phase { Normal, Fixed, EndOfFrame }

		public static void Run(int frames) { for (int i = 0; i < frames; i++) Frame(); }
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++) { if (done()) return true; Frame(); }
			return done();
		}

		public static void Frame()
		{
			if (Pace)
			{
				double now = s_clock.Elapsed.TotalSeconds;
				if (s_nextFrameAt > now) Thread.Sleep(TimeSpan.FromSeconds(s_nextFrameAt - now));
				s_nextFrameAt = Math.Max(now, s_nextFrameAt) + Step;
			}
			Time.Advance(Step);
			Input.StandInBeginFrame();
			RunStarts();
			// Runs at most five fixed steps per frame, then snaps fixedTime to time and drops the
			// rest, where Unity bounds catch-up with Time.maximumDeltaTime. With fixedDeltaTime
			// 0.02, a Step of 0.2 runs five steps and skips five.
			for (int n = 0; n < 5 && Time.m_fixedTime + Time.fixedDeltaTime <= Time.m_time; n++)
			{
				Time.m_fixedTime += Time.fixedDeltaTime;
				s_fixedCount++;
				Time.m_inFixed = true;
				try
				{
					Broadcast("FixedUpdate");
					RunCoroutines(Phase.Fixed);
				}
				finally { Time.m_inFixed = false; }
			}
			if (Time.m_fixedTime + Time.fixedDeltaTime <= Time.m_time) Time.m_fixedTime = Time.m_time;
			Broadcast("Update");
			RunInvokes();
			RunCoroutines(Phase.Normal);
			try { UnityEditor.EditorApplication.update?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
			Broadcast("LateUpdate");
			// OnGUI runs once per frame unless GuiRunner repeats it, where Unity calls it once per
			// GUI event.
			if (GuiRunner != null) GuiRunner(RunOnGUI); else RunOnGUI();
			s_inEndOfFrame = true;
			try { RunCoroutines(Phase.EndOfFrame); } finally { s_inEndOfFrame = false; }
			// Destroy takes effect only here, after OnGUI and end-of-frame coroutines, which still
			// see the object; Unity removes it before rendering, ahead of both.
			ProcessDestroys();
			Input.StandInEndFrame();
		}

		// Calls OnApplicationQuit on every behaviour, then destroys everything (OnDisable/OnDestroy), as leaving play mode does.
		public static void Quit()
		{
			foreach (var mb in s_behaviours.ToArray()) if (!mb.m_destroyed) Messages.Call(mb, "OnApplicationQuit");
			Reset();
		}

		// Destroys all objects and clears all state; tests call it between tests.
		public static void Reset()
		{
			foreach (var go in s_objects.ToArray())
				if (!go.m_destroyed && go.transform.m_parent == null)
					try { DestroyNow(go); } catch (Exception e) { Debug.LogException(e); }
			foreach (var so in s_scriptables.ToArray()) try { DestroyNow(so); } catch (Exception e) { Debug.LogException(e); }
			s_objects.Clear(); s_behaviours.Clear(); s_scriptables.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroy.Clear(); s_dying.Clear();
			s_fixedCount = 0;
			Time.Reset();
			Input.StandInReset();
			Resources.StandInReset();
			QuitRequested = false;
			UnityEditor.EditorApplication.update = null;
		}

		internal static void Register(GameObject go) => s_objects.Add(go);
		internal static void Register(MonoBehaviour mb) => s_behaviours.Add(mb);
		internal static void RegisterScriptable(ScriptableObject so) => s_scriptables.Add(so);
		internal static IEnumerable<GameObject> AllGameObjects()
		{
			foreach (var go in s_objects.ToArray()) if (!go.m_destroyed) yield return go;
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type) || !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
				foreach (var so in s_scriptables.ToArray()) if (!so.m_destroyed && type.IsInstanceOfType(so)) yield return so;
			foreach (var go in AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.m_components.ToArray()) if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static GameObject FindGameObject(string path)
		{
			bool rooted = path.StartsWith("/");
			var parts = path.Trim('/').Split('/');
			foreach (var go in AllGameObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				var t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.m_parent; ok = t != null && t.name == parts[i]; }
				if (ok && (!rooted || t.m_parent == null)) return go;
			}
			return null;
		}

		static List<GameObject> Roots() => s_objects.FindAll(g => !g.m_destroyed && g.transform.m_parent == null);
		internal static int RootIndex(GameObject go) => Roots().IndexOf(go);
		internal static void SetRootIndex(GameObject go, int index)
		{
			var roots = Roots();
			roots.Remove(go);
			s_objects.Remove(go);
			index = Mathf.Clamp(index, 0, roots.Count);
			if (index == roots.Count) s_objects.Add(go); else s_objects.Insert(s_objects.IndexOf(roots[index]), go);
		}

		// ---- activation ----
		internal static List<KeyValuePair<GameObject, bool>> SnapshotActive(GameObject go)
		{
			var l = new List<KeyValuePair<GameObject, bool>>();
			void Walk(GameObject g) { l.Add(new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)); foreach (var c in g.transform.m_children) Walk(c.gameObject); }
			Walk(go);
			return l;
		}
		internal static void ApplyActiveChanges(List<KeyValuePair<GameObject, bool>> before)
		{
			foreach (var p in before)
			{
				var go = p.Key;
				if (go.m_destroyed) continue;
				bool now = go.activeInHierarchy;
				if (now && !p.Value)
				{
					foreach (var c in go.m_components.ToArray()) { if (!go.activeInHierarchy) break; Activate(c); }
				}
				else if (!now && p.Value)
				{
					foreach (var c in go.m_components.ToArray())
						if (c is MonoBehaviour mb && !mb.m_destroyed)
						{
							StopCoroutines(mb, x => true);
							if (mb.m_liveEnabled) { mb.m_liveEnabled = false; Messages.Call(mb, "OnDisable"); }
						}
				}
			}
		}
		internal static void ActivateTree(GameObject root)
		{
			foreach (var p in SnapshotActive(root))
				if (!p.Key.m_destroyed && p.Key.activeInHierarchy)
					foreach (var c in p.Key.m_components.ToArray()) Activate(c);
		}
		internal static void Activate(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.m_destroyed) return;
			if (!mb.m_awoken) { mb.m_awoken = true; Messages.Call(mb, "Awake"); }
			if (mb.m_enabled && !mb.m_liveEnabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.m_liveEnabled = true;
				if (!mb.m_started) mb.m_startPending = true;
				Messages.Call(mb, "OnEnable");
			}
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.m_destroyed || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
			if (mb.m_enabled && !mb.m_awoken) { Activate(mb); return; }
			if (mb.m_enabled && !mb.m_liveEnabled)
			{
				mb.m_liveEnabled = true;
				if (!mb.m_started) mb.m_startPending = true;
				Messages.Call(mb, "OnEnable");
			}
			else if (!mb.m_enabled && mb.m_liveEnabled) { mb.m_liveEnabled = false; Messages.Call(mb, "OnDisable"); }
		}

		// ---- per-frame messages ----
		static void RunStarts()
		{
			foreach (var mb in s_behaviours.ToArray())
				if (mb.m_startPending && !mb.m_started && mb.isActiveAndEnabled)
				{
					mb.m_started = true;
					mb.m_startPending = false;
					Messages.Call(mb, "Start");
				}
		}
		static void Broadcast(string message)
		{
			foreach (var mb in s_behaviours.ToArray())
				if (mb.m_started && mb.isActiveAndEnabled && Messages.Has(mb, message)) Messages.Call(mb, message);
		}
		static void RunOnGUI()
		{
			foreach (var mb in s_behaviours.ToArray())
				if (mb.m_awoken && mb.isActiveAndEnabled && Messages.Has(mb, "OnGUI")) Messages.Call(mb, "OnGUI");
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (mb.m_destroyed || mb.gameObject == null || !mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_owner = mb, m_root = routine, m_methodName = methodName };
			c.m_stack.Push(routine);
			s_coroutines.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (var c in s_coroutines.ToArray()) if (c.m_owner == mb && which(c)) Finish(c);
		}
		static void Finish(Coroutine c) { c.m_done = true; s_coroutines.Remove(c); }

		static void Advance(Coroutine c)
		{
			while (!c.m_done)
			{
				if (c.m_stack.Count == 0) { Finish(c); return; }
				var top = c.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, c.m_owner); Finish(c); return; }
				if (c.m_done) return;
				if (!moved) { c.m_stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator e2 && !(y is CustomYieldInstruction)) { c.m_stack.Push(e2); continue; }
				c.m_wait = y;
				c.m_resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds w) c.m_waitUntil = Time.time + w.m_Seconds;
				else if (y is WaitForEndOfFrame) c.m_resumeFrame = s_inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
				else if (y is WaitForFixedUpdate) c.m_waitUntil = s_fixedCount;
				return;
			}
		}

		static void RunCoroutines(Phase phase)
		{
			foreach (var c in s_coroutines.ToArray())
			{
				if (c.m_done) continue;
				if (c.m_owner.m_destroyed) { Finish(c); continue; }
				bool ready;
				try { ready = Ready(c, phase); }
				catch (Exception e) { Debug.LogException(e, c.m_owner); Finish(c); continue; }
				if (ready) Advance(c);
			}
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			switch (c.m_wait)
			{
				case WaitForEndOfFrame _: return phase == Phase.EndOfFrame && Time.frameCount >= c.m_resumeFrame;
				case WaitForFixedUpdate _: return phase == Phase.Fixed && s_fixedCount > c.m_waitUntil;
			}
			if (phase != Phase.Normal || Time.frameCount < c.m_resumeFrame) return false;
			switch (c.m_wait)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= c.m_waitUntil;
				case Coroutine other: return other.m_done;
				case CustomYieldInstruction ci: return !ci.keepWaiting;
				case AsyncOperation op: return op.isDone;
			}
			var t = c.m_wait.GetType();
			var kw = t.GetProperty("keepWaiting");
			// Other yielded objects are polled by reflection for a bool keepWaiting or isDone,
			// where Unity treats an unknown yield as a one-frame wait.
			if (kw != null && kw.PropertyType == typeof(bool)) return !(bool)kw.GetValue(c.m_wait);
			var done = t.GetProperty("isDone");
			if (done != null && done.PropertyType == typeof(bool)) return (bool)done.GetValue(c.m_wait);
			return true;
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			s_invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method) => s_invokes.RemoveAll(e => e.target == mb && (method == null || e.method == method));
		internal static bool IsInvoking(MonoBehaviour mb, string method) => s_invokes.Exists(e => e.target == mb && (method == null || e.method == method));
		static void RunInvokes()
		{
			foreach (var e in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(e)) continue;
				if (e.target.m_destroyed) { s_invokes.Remove(e); continue; }
				if (Time.time < e.time) continue;
				if (e.repeat > 0f) { e.time += e.repeat; if (e.time < Time.time) e.time = Time.time; }
				else s_invokes.Remove(e);
				if (!Messages.Call(e.target, e.method))
					Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
			}
		}

		// ---- destruction ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj == null) return;
			s_destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
		}
		static void ProcessDestroys()
		{
			foreach (var p in s_destroy.ToArray())
				if (p.Value <= Time.time) { s_destroy.Remove(p); DestroyNow(p.Key); }
		}
		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.m_destroyed || s_dying.Contains(o)) return;
			switch (o)
			{
				case GameObject go: DestroyTree(go); break;
				case Transform t:
					Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject '" + t.name + "' instead.");
					break;
				case Component c:
					s_dying.Add(c);
					if (c is MonoBehaviour mb) { if (mb.m_liveEnabled) { mb.m_liveEnabled = false; Messages.Call(mb, "OnDisable"); } if (mb.m_awoken) Messages.Call(mb, "OnDestroy"); Forget(mb); }
					c.m_destroyed = true;
					c.gameObject?.m_components.Remove(c);
					s_dying.Remove(c);
					break;
				case ScriptableObject so:
					s_dying.Add(so);
					Messages.Call(so, "OnDisable");
					Messages.Call(so, "OnDestroy");
					so.m_destroyed = true;
					s_scriptables.Remove(so);
					s_dying.Remove(so);
					break;
				default: o.m_destroyed = true; break;
			}
		}
		static void DestroyTree(GameObject root)
		{
			var all = SnapshotActive(root);
			foreach (var p in all) s_dying.Add(p.Key);
			foreach (var p in all)
				foreach (var c in p.Key.m_components.ToArray())
					if (c is MonoBehaviour mb && mb.m_liveEnabled && !mb.m_destroyed) { mb.m_liveEnabled = false; Messages.Call(mb, "OnDisable"); }
			foreach (var p in all)
				foreach (var c in p.Key.m_components.ToArray())
					if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) Messages.Call(mb, "OnDestroy");
			foreach (var p in all)
			{
				foreach (var c in p.Key.m_components) { c.m_destroyed = true; if (c is MonoBehaviour mb) Forget(mb); }
				p.Key.m_destroyed = true;
				s_objects.Remove(p.Key);
				s_dying.Remove(p.Key);
			}
			root.transform.SetParentRaw(null);
		}
		static void Forget(MonoBehaviour mb)
		{
			s_behaviours.Remove(mb);
			StopCoroutines(mb, x => true);
			CancelInvoke(mb, null);
		}
	}
}
