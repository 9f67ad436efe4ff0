// Part of the Unity engine stand-in: line and trail renderers hold their points and styling; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public enum LineAlignment { View = 0, TransformZ = 1 }
	public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }

	public class LineRenderer : Renderer {
		readonly List<Vector3> points = new List<Vector3> { Vector3.zero, new Vector3(0, 0, 1) };
		public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
		public Color startColor = Color.white, endColor = Color.white;
		public bool useWorldSpace = true, loop;
		public int numCapVertices, numCornerVertices;
		public LineAlignment alignment;
		public LineTextureMode textureMode;

		public int positionCount {
			get { return points.Count; }
			set { while (points.Count < value) points.Add(Vector3.zero); if (value >= 0 && points.Count > value) points.RemoveRange(value, points.Count - value); }
		}
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < points.Count) points[index] = position; }
		public Vector3 GetPosition(int index) { return index >= 0 && index < points.Count ? points[index] : Vector3.zero; }
		public void SetPositions(Vector3[] positions) { for (int i = 0; i < positions.Length && i < points.Count; i++) points[i] = positions[i]; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class TrailRenderer : Renderer {
		public float time = 5f, minVertexDistance = 0.1f;
		public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
		public Color startColor = Color.white, endColor = Color.white;
		public bool autodestruct;
		public int numCapVertices, numCornerVertices;
		public LineAlignment alignment;
		public LineTextureMode textureMode;
		/// <summary>
		/// Always 0, and GetPosition gives zero, unlike Unity, where a trail reports the points it
		/// has laid down while moving.
		/// </summary>
		public int positionCount { get { return 0; } }
		public Vector3 GetPosition(int index) { return Vector3.zero; }
		public void Clear() { }
	}
}
