// Part of the Unity engine stand-in (editor side).
using UnityEngine;

namespace UnityEditor
{
	public sealed class Handles
	{
		public static Color color { get; set; } = Color.white;
		/// <summary>
		/// These calls draw nothing, unlike Unity, which draws them in the Scene view.
		/// </summary>
		public static void Label(Vector3 position, string text, GUIStyle style) { }
		public static void DrawWireDisc(Vector3 center, Vector3 normal, float radius) { }
		public static void DrawBezier(Vector3 startPosition, Vector3 endPosition, Vector3 startTangent, Vector3 endTangent, Color color, Texture2D texture, float width) { }
		public static void ArrowCap(int controlID, Vector3 position, Quaternion rotation, float size) { }
		public static void RectangleCap(int controlID, Vector3 position, Quaternion rotation, float size) { }
	}

	public class Undo
	{
		public static void RegisterCompleteObjectUndo(Object objectToUndo, string name) { }
		public static void RecordObject(Object objectToUndo, string name) { }
	}
}
