using UnityEngine;

namespace App
{
	// The achievement (and place discovered) popups: each is shown for Interval seconds at the top right, one after another.
	internal static partial class TextureCache
	{
		private static float _shownAt;

		// Asks the server to award the achievement (once a session); a new award pops up.
		internal static void HandleAchievements(int id)
		{
			if (!Enabled || _knownPaths.Contains("achievement/" + id))
			{
				return;
			}
			_knownPaths.Add("achievement/" + id);
			AppBootstrap.AwardAchievement(id, delegate(Achievement achievement)
			{
				if (achievement.ID != id)
				{
					return;
				}
				Invalidate(id);
				_pending.Enqueue(achievement.ToDisplayInfo());
				UIAudioBaseInternal.PlayAchievementSound();
			});
		}

		// Drawn from OnGUI: the current popup, then the next pending one.
		internal static void HandleAchievements()
		{
			if (_current != null && Time.time - _shownAt > Interval)
			{
				_current = null;
			}
			if (_current == null && _pending.Count > 0)
			{
				_current = _pending.Dequeue();
				_current.Left = Screen.width - 330f;
				_current.Top = 10f;
				_shownAt = Time.time;
			}
			if (_current == null)
			{
				return;
			}
			GUI.Box(new Rect(_current.Left, _current.Top, 320f, 80f), "");
			if (_current.Texture != null)
			{
				GUI.DrawTexture(new Rect(_current.Left + 8f, _current.Top + 8f, 64f, 64f), _current.Texture);
			}
			GUI.Label(new Rect(_current.Left + 80f, _current.Top + 8f, 232f, 24f), _current.Name);
			GUI.Label(new Rect(_current.Left + 80f, _current.Top + 32f, 232f, 44f), _current.Path);
		}

		// A landmark reached for the first time this session pops up its name.
		internal static void OnLandmarkChanged(Landmark mark)
		{
			if (!Enabled || mark == null || _knownPaths.Contains("landmark/" + mark.Name))
			{
				return;
			}
			_knownPaths.Add("landmark/" + mark.Name);
			_pending.Enqueue(new TextureEntry { Name = mark.Name, Path = "New place discovered" });
		}

		// The achievement may have changed on the server: the cached list is read again when next shown.
		internal static void Invalidate(int id)
		{
			if (Session.Achievements != null && Session.Achievements.Exists(a => a.ID == id))
			{
				Session.Achievements = null;
			}
		}
	}
}
