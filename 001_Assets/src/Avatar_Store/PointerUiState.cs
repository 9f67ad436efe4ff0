/*
 * Decides whether the pointer should count as over the interface, combining a UI flag, IMGUI hot
 * control, a stored custom cursor texture and the EventSystem hit test.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace App
{
	internal partial class PointerUiState
	{
		public const int HiddenWindowId = -3;

		public const int OverlayWindowId = -9;

		private static Texture2D cursorTexture;

		public static bool IsPointerOverUi()
		{
			// Reports true when the flag is set, an IMGUI control is held, or any cursor texture
			// is stored; only otherwise is the EventSystem asked.
			if (!UIBaseInternal.CursorInUI)
			{
				if (GUIUtility.hotControl > 0)
				{
					return true;
				}
				if (PointerUiState.cursorTexture == null)
				{
					return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
				}
			}
			return true;
		}

		public static Texture2D GetCursorTexture()
		{
			return PointerUiState.cursorTexture;
		}

		public static void SetCursorTexture(Texture2D texture)
		{
			PointerUiState.cursorTexture = texture;
		}
	}
}
