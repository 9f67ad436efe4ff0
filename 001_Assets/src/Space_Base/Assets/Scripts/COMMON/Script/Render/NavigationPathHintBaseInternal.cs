using System.Collections.Generic;
using UnityEngine;

namespace App
{
	/// <summary>
	/// Notices (title, text and kind) shown for a few seconds in a stack at the top right, a tip line, and the route
	/// hint: a marker at the destination with an arrow on the camera pointing at it. Drawn by DrawNotices from OnGUI.
	/// The many notice names are kept as the callers spell them; they all add a notice.
	/// </summary>
	internal class HintManager
	{
		private const float NoticeDuration = 6f;

		private const float TipDuration = 10f;

		private const float FadeTime = 0.5f;

		private const int MaxNotices = 5;

		private static CameraArrowBaseInternal _arrow;

		private static NavigationPathHintBaseInternal _pathHint;

		/// <summary>
		/// Holds the notices oldest first, never more than MaxNotices.
		/// </summary>
		private static readonly List<HintManager.HintEntry> _hints = new List<HintManager.HintEntry>();

		private static HintManager.HintEntry _tip;

		private static float _routeRadius;

		private struct HintEntry
		{
			public string Title;

			public string Text;

			public Texture2D Icon;

			public float ExpiresAt;

			public float Duration;

			public Constants.NoticeType Type;
		}

		public static void ShowNotice(string title, string text, Constants.NoticeType type)
		{
			Debug.Log("Notice (" + type + "): " + title + (string.IsNullOrEmpty(text) ? "" : " - " + text));
			_hints.Add(new HintEntry { Title = title, Text = text, Type = type, Duration = NoticeDuration, ExpiresAt = Time.time + NoticeDuration });
			// A sixth notice pushes out the oldest one.
			if (_hints.Count > MaxNotices)
			{
				_hints.RemoveAt(0);
			}
			// The Unity Object test is false for destroyed windows. Wint is tried first, then
			// NoticeWin, then UIManager's window when UIManager exists. If none is alive, the
			// notice is only drawn by DrawNotices.
			IWindowHost host = ChatWindowRegistry.Wint as Object ? ChatWindowRegistry.Wint : ChatWindowRegistry.NoticeWin;
			if (!(host as Object) && UIManager.Instance != null) host = UIManager.NoticeWin;
			if (host as Object) host.Notify(title, text, type);
		}

		public static void DisplayNoticeMessage(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void ShowNotification(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void PostNotice(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void ShowAlert(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void HandleNotification(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void showDefaultPopup(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void DisplayNotice(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void AddNotice(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void SendNotice(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void NotifyUser(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void Show(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void Notify(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void CreateDefault(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		public static void InternalAlertDisplayNotice(string title, string text, Constants.NoticeType type) { ShowNotice(title, text, type); }

		/// <summary>
		/// Shows the route to the location, with the reason as a notice.
		/// </summary>
		public static void ShowNotice(string reason, Vector3 location, float arriveRadius)
		{
			ShowNotice(reason, "", Constants.NoticeType.Info);
			CreateRoute(reason, location, arriveRadius);
		}

		/// <summary>
		/// Points the arrow at the location.
		/// </summary>
		public static void ShowNotice(Vector3 location, float arriveRadius)
		{
			CreateRoute("Location", location, arriveRadius);
		}

		/// <summary>
		/// The tip line (one at a time) under the top of the screen.
		/// </summary>
		public static void ShowTipText(string title, string text, Constants.NoticeType type)
		{
			Debug.Log("Tip: " + title + (string.IsNullOrEmpty(text) ? "" : " - " + text));
			// Only one tip exists, so a new tip replaces the current one.
			_tip = new HintEntry { Title = title, Text = text, Type = type, Duration = TipDuration, ExpiresAt = Time.time + TipDuration };
		}

		public static void HideToolTip()
		{
			// The default entry has no title, so DrawNotices skips it.
			_tip = default(HintEntry);
		}

		/// <summary>
		/// Places the route marker at the destination and points the camera arrow at it. The route ends when the
		/// player (the camera's focus in player mode) comes within the radius, at RemoveCurrentRoute or at the next route.
		/// </summary>
		public static void CreateRoute(string name, Vector3 destination, float arriveRadius)
		{
			// One route marker is reused. A new route moves it and replaces its name and arrival
			// radius.
			if (_pathHint == null)
			{
				_pathHint = new GameObject("Route").AddComponent<NavigationPathHintBaseInternal>();
			}
			_pathHint.name = "Route - " + name;
			_pathHint.transform.position = destination;
			_routeRadius = arriveRadius;
			// The arrow is created only when a main camera exists. Otherwise a later route creates
			// it.
			if (_arrow == null && CameraManager.MainCamera != null)
			{
				GameObject arrow = new GameObject("Camera Arrow");
				arrow.AddComponent<MeshRenderer>();
				_arrow = arrow.AddComponent<CameraArrowBaseInternal>();
			}
			if (_arrow != null)
			{
				_arrow.Target = _pathHint.transform;
				_arrow.Enable();
			}
		}

		public static void RemoveCurrentRoute()
		{
			if (_arrow != null)
			{
				_arrow.Target = null;
				_arrow.Disable();
			}
			if (_pathHint != null)
			{
				Object.Destroy(_pathHint.gameObject);
				_pathHint = null;
			}
		}

		/// <summary>
		/// Draws the notices and the tip; call from OnGUI.
		/// </summary>
		public static void DrawNotices()
		{
			float now = Time.time;
			// Expired notices are pruned on each draw.
			_hints.RemoveAll(h => h.ExpiresAt < now);

			// Arrival is checked only in the Normal camera mode with a focus set. In any other
			// mode the route stays on.
			if (_pathHint != null && CameraManager.CurrentCameraType == CameraType.Normal && CameraManager.Focus != null
				&& Vector3Utils.InRange(CameraManager.Focus.position, _pathHint.transform.position, _routeRadius))
			{
				RemoveCurrentRoute();
			}
			if (_arrow != null && _pathHint != null && _arrow.Target == _pathHint.transform)
			{
				// The arrow hides itself when it starts; show it again while the route is on.
				Renderer arrowRenderer = _arrow.GetComponent<Renderer>();
				if (arrowRenderer != null && !arrowRenderer.enabled)
				{
					_arrow.Enable();
				}
			}

			const float width = 300f;
			const float height = 48f;
			float y = 10f;
			// Draws the newest notice at the top, each box 52 pixels below the last: 10, 62, 114.
			for (int i = _hints.Count - 1; i >= 0; i--)
			{
				GUI.color = NoticeColor(_hints[i]);
				GUI.Box(new Rect(Screen.width - width - 10f, y, width, height), _hints[i].Title + "\n" + _hints[i].Text);
				y += height + 4f;
			}

			// The tip is drawn only while it is unexpired and has a title.
			if (_tip.ExpiresAt >= now && !string.IsNullOrEmpty(_tip.Title))
			{
				GUI.color = NoticeColor(_tip);
				GUI.Box(new Rect((Screen.width - 2f * width) / 2f, 60f, 2f * width, height), _tip.Title + "\n" + _tip.Text);
			}
			// Resets the tint so later OnGUI drawing is not coloured.
			GUI.color = Color.white;
		}

		private static Color NoticeColor(HintEntry entry)
		{
			Color color;
			switch (entry.Type)
			{
				case Constants.NoticeType.Warning:
				case Constants.NoticeType.Loss:
					color = new Color(1f, 0.85f, 0.4f);
					break;
				case Constants.NoticeType.Error:
					color = new Color(1f, 0.5f, 0.5f);
					break;
				case Constants.NoticeType.Reward:
					color = new Color(0.6f, 1f, 0.6f);
					break;
				default:
					color = Color.white;
					break;
			}
			// Fades out over the final 0.5 seconds: 0.25 seconds left gives alpha 0.5, and more
			// than 0.5 seconds gives 1.
			color.a = Mathf.Clamp01((entry.ExpiresAt - Time.time) / FadeTime);
			return color;
		}
	}
}
