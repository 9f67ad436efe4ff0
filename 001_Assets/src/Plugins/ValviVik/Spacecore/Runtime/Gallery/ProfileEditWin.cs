/*
 * Draws the body of a modal profile-editing window from a WindowState passed in as data. Until
 * that state and its profile data exist, it shows only a loading label. While Saving is set, the
 * controls drawn after it are disabled.
 */
using UnityEngine;
using App;

public class ProfileEditWin
{
	public const bool Enabled = true;

	public static void WindowFunction(int id, object data)
	{
		bool changed = GUI.changed;
		bool flag = false;
		WindowHelpers.MakeModal(id, null);
		ProfileEditWin.WindowState windowState = data as ProfileEditWin.WindowState;

		if (windowState == null || windowState.Data == null)
		{
			GUILayout.Label("Loading...", new GUILayoutOption[0]);
			return;
		}
		GUI.enabled = !windowState.Saving;
		GUILayout.BeginVertical(new GUILayoutOption[0]);

	}

	public static void Open()
	{
    }

	public class WindowState
	{
		public EditingProfile Data;
		public bool TitleOpen;
		public string Title;
		public int TitleIdx;
		public Vector2 TitleScroll;

		public bool Saving;
		public bool[] InterestMap;
	}
}
