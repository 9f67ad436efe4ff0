using UnityEngine;

namespace App{
	// IMGUI colour picker: a swatch button (tinted with the colour) opens the palette texture; a click on the palette takes the colour under the mouse.
	internal static class ColorPickerGui{
		public static bool UI_ColorPicker(ref bool open, ref Color color, ref Texture2D palette, float indent, bool alwaysOpen){
			GUILayout.BeginHorizontal ();
			GUILayout.Space (indent);
			Color old = GUI.color;
			GUI.color = color;
			if (GUILayout.Button ("Colour", GUILayout.Width (64f)) && !alwaysOpen)
				open = !open;
			GUI.color = old;
			GUILayout.EndHorizontal ();
			if (!(open || alwaysOpen) || palette == null)
				return false;
			Rect rect = GUILayoutUtility.GetRect (palette.width, palette.height);
			if (!GUI.Button (rect, palette))
				return false;
			Vector2 p = Event.current.mousePosition;
			Color picked = palette.GetPixelBilinear ((p.x - rect.x) / rect.width, 1f - (p.y - rect.y) / rect.height);
			if (picked == color)
				return false;
			color = picked;
			return true;
		}
	}
}
