// Part of the Unity engine stand-in. Nothing is pressed unless fed through the Feed* methods (by the player or a test);
// a fed press or release shows as GetKeyDown/GetKeyUp during the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<object> s_held = new HashSet<object>(), s_down = new HashSet<object>(), s_up = new HashSet<object>();
		static readonly List<KeyValuePair<object, bool>> s_queue = new List<KeyValuePair<object, bool>>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static string s_pendingString = "";
		static Vector2 s_pendingScroll;

		public static Vector3 mousePosition { get; private set; }
		public static Vector2 mouseScrollDelta { get; private set; }
		public static string inputString { get; private set; } = "";
		public static bool anyKey => s_held.Count > 0;
		public static bool anyKeyDown => s_down.Count > 0;
		public static int touchCount => 0;
		public static bool touchSupported => false;
		public static bool mousePresent => true;
		public static bool multiTouchEnabled { get; set; }
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static string compositionString => "";
		public static Vector2 compositionCursorPos { get; set; }
		public static IMECompositionMode imeCompositionMode { get; set; }

		public static bool GetKey(KeyCode key) => s_held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
		public static bool GetKey(string name) => GetKey(KeyFromName(name));
		public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
		public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

		static KeyCode[] ButtonKeys(string name)
		{
			switch (name)
			{
				case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
				case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
				case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2 };
				case "Jump": return new[] { KeyCode.Space };
				case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter };
				case "Cancel": return new[] { KeyCode.Escape };
				default: return new KeyCode[0];
			}
		}
		/// <summary>
		/// A name outside the cases above matches only a fed button of that name and otherwise
		/// reads false. Unity throws an ArgumentException for a button not set up in the Input
		/// Manager.
		/// </summary>
		static bool AnyOf(HashSet<object> set, string button)
		{
			if (set.Contains(button)) return true;
			foreach (var k in ButtonKeys(button)) if (set.Contains(k)) return true;
			return false;
		}
		public static bool GetButton(string name) => AnyOf(s_held, name);
		public static bool GetButtonDown(string name) => AnyOf(s_down, name);
		public static bool GetButtonUp(string name) => AnyOf(s_up, name);

		/// <summary>
		/// GetAxisRaw returns the same value as GetAxis, and GetAxis applies no smoothing, so an
		/// arrow or WASD key reads 1 at once. Unity's GetAxis eases toward the key value over
		/// several frames.
		/// </summary>
		public static float GetAxisRaw(string name) => GetAxis(name);
		public static float GetAxis(string name)
		{
			// An axis name with no fed value and no built-in case reads 0 here, whereas Unity
			// throws an ArgumentException for an axis not set up in the Input Manager.
			s_axes.TryGetValue(name, out var v);
			if (name == "Horizontal") v += Key(KeyCode.RightArrow, KeyCode.D) - Key(KeyCode.LeftArrow, KeyCode.A);
			else if (name == "Vertical") v += Key(KeyCode.UpArrow, KeyCode.W) - Key(KeyCode.DownArrow, KeyCode.S);
			else if (name == "Mouse ScrollWheel") v += mouseScrollDelta.y * 0.1f;
			return name.StartsWith("Mouse") ? v : Mathf.Clamp(v, -1f, 1f);
		}
		static float Key(KeyCode a, KeyCode b) => s_held.Contains(a) || s_held.Contains(b) ? 1f : 0f;
		public static void ResetInputAxes() { s_held.Clear(); s_axes.Clear(); }

		static readonly Dictionary<string, KeyCode> s_names = new Dictionary<string, KeyCode>
		{
			{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
			{ "enter", KeyCode.KeypadEnter }, { "left ctrl", KeyCode.LeftControl }, { "right ctrl", KeyCode.RightControl },
			{ "left cmd", KeyCode.LeftCommand }, { "right cmd", KeyCode.RightCommand }, { "alt gr", KeyCode.AltGr },
			{ "`", KeyCode.BackQuote }, { "-", KeyCode.Minus }, { "=", KeyCode.Equals }, { "[", KeyCode.LeftBracket }, { "]", KeyCode.RightBracket },
			{ "\\", KeyCode.Backslash }, { ";", KeyCode.Semicolon }, { "'", KeyCode.Quote }, { ",", KeyCode.Comma }, { ".", KeyCode.Period },
			{ "/", KeyCode.Slash }, { "[.]", KeyCode.KeypadPeriod }, { "[/]", KeyCode.KeypadDivide }, { "[*]", KeyCode.KeypadMultiply },
			{ "[-]", KeyCode.KeypadMinus }, { "[+]", KeyCode.KeypadPlus }, { "equals", KeyCode.KeypadEquals }, { "page up", KeyCode.PageUp },
			{ "page down", KeyCode.PageDown }, { "numlock", KeyCode.Numlock }, { "caps lock", KeyCode.CapsLock }, { "scroll lock", KeyCode.ScrollLock },
		};
		static KeyCode KeyFromName(string name)
		{
			var n = (name ?? "").Trim().ToLowerInvariant();
			if (s_names.TryGetValue(n, out var k)) return k;
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
			if (n.Length == 3 && n[0] == '[' && n[1] >= '0' && n[1] <= '9') return KeyCode.Keypad0 + (n[1] - '0');
			if (n.StartsWith("mouse ") && int.TryParse(n.Substring(6), out var b)) return KeyCode.Mouse0 + b;
			if (Enum.TryParse(n.Replace(" ", ""), true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		// ---- stand-in feed API ----
		public static void FeedKeyDown(KeyCode key) => s_queue.Add(new KeyValuePair<object, bool>(key, true));
		public static void FeedKeyUp(KeyCode key) => s_queue.Add(new KeyValuePair<object, bool>(key, false));
		// A press in the next frame and a release in the one after it.
		public static void FeedKeyTap(KeyCode key) { FeedKeyDown(key); FeedKeyUp(key); }
		public static void FeedMouseButtonDown(int button) => FeedKeyDown(KeyCode.Mouse0 + button);
		public static void FeedMouseButtonUp(int button) => FeedKeyUp(KeyCode.Mouse0 + button);
		public static void FeedButtonDown(string button) => s_queue.Add(new KeyValuePair<object, bool>(button, true));
		public static void FeedButtonUp(string button) => s_queue.Add(new KeyValuePair<object, bool>(button, false));
		public static void FeedMousePosition(Vector3 position) => mousePosition = position;
		public static void FeedAxis(string name, float value) => s_axes[name] = value;
		public static void FeedInputString(string text) => s_pendingString += text;
		public static void FeedScroll(Vector2 delta) => s_pendingScroll += delta;

		internal static void StandInBeginFrame()
		{
			var changed = new HashSet<object>();
			int i = 0;
			for (; i < s_queue.Count; i++)
			{
				var e = s_queue[i];
				if (changed.Contains(e.Key)) break;
				changed.Add(e.Key);
				if (e.Value) { if (s_held.Add(e.Key)) s_down.Add(e.Key); }
				else if (s_held.Remove(e.Key)) s_up.Add(e.Key);
			}
			s_queue.RemoveRange(0, i);
			inputString = s_pendingString;
			s_pendingString = "";
			mouseScrollDelta = s_pendingScroll;
			s_pendingScroll = Vector2.zero;
		}
		internal static void StandInEndFrame()
		{
			s_down.Clear();
			s_up.Clear();
			inputString = "";
			mouseScrollDelta = Vector2.zero;
		}
		internal static void StandInReset()
		{
			s_held.Clear(); s_down.Clear(); s_up.Clear(); s_queue.Clear(); s_axes.Clear();
			s_pendingString = ""; s_pendingScroll = Vector2.zero; inputString = ""; mouseScrollDelta = Vector2.zero; mousePosition = Vector3.zero;
		}
	}
	public enum IMECompositionMode { Auto, On, Off }
}
