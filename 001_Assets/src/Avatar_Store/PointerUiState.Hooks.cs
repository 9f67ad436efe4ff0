using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace App
{
	internal partial class PointerUiState
	{
		// The user is typing (chat or another text field): keys are not for the avatar or camera.
		public static bool IsChatOn()
		{
			// Nonzero while an IMGUI control holds the keyboard focus.
			if (GUIUtility.keyboardControl > 0)
			{
				return true;
			}
			GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
			InputField field = selected != null ? selected.GetComponent<InputField>() : null;
			// A uGUI InputField counts only while it is focused, not while it is merely selected.
			return field != null && field.isFocused;
		}

		public static bool IsPointerCaptured()
		{
			return IsPointerOverUi();
		}

		// Once a frame: a custom cursor texture replaces the system cursor.
		public static void UpdateCursorVisibility()
		{
			Cursor.visible = PointerUiState.cursorTexture == null;
		}

		// In OnGUI: draws the custom cursor at the mouse.
		public static void DrawCursor()
		{
			// OnGUI runs several times a frame for layout and input, so the cursor is drawn only
			// in the Repaint event. Its top-left corner sits at the mouse, in GUI coordinates with
			// y pointing down.
			if (PointerUiState.cursorTexture != null && Event.current.type == EventType.Repaint)
			{
				Vector2 mouse = Event.current.mousePosition;
				GUI.DrawTexture(new Rect(mouse.x, mouse.y, PointerUiState.cursorTexture.width, PointerUiState.cursorTexture.height), PointerUiState.cursorTexture);
			}
		}
	}
}
