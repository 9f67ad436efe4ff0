// Part of the Unity engine stand-in. Holds the layout values; rect is worked out from the parent's rect and the anchors.
// localPosition is the stored value; anchoredPosition is derived from it (and kept when anchors, pivot or size change).
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Edge { Left, Right, Top, Bottom }
		public enum Axis { Horizontal, Vertical }

		Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f), m_sizeDelta = new Vector2(100f, 100f), m_pivot = new Vector2(0.5f, 0.5f);

		RectTransform() { }

		Vector2 ParentSize()
		{
			if (m_parent is RectTransform p) return p.rect.size;
			if (m_parent == null && gameObject != null)
				foreach (var c in gameObject.m_components) if (c.GetType().Name == "Canvas") return new Vector2(Screen.width, Screen.height);
			return Vector2.zero;
		}
		Vector2 AnchorReference()
		{
			if (!(m_parent is RectTransform p)) return Vector2.zero;
			var pr = p.rect;
			var a = new Vector2(Mathf.LerpUnclamped(m_anchorMin.x, m_anchorMax.x, m_pivot.x), Mathf.LerpUnclamped(m_anchorMin.y, m_anchorMax.y, m_pivot.y));
			return pr.position + Vector2.Scale(pr.size, a);
		}
		void Keep(System.Action change)
		{
			var ap = anchoredPosition;
			change();
			anchoredPosition = ap;
		}

		public Rect rect
		{
			get
			{
				if (m_parent == null && ParentSize() != Vector2.zero) { var s = ParentSize(); return new Rect(-m_pivot.x * s.x, -m_pivot.y * s.y, s.x, s.y); }
				var size = Vector2.Scale(ParentSize(), m_anchorMax - m_anchorMin) + m_sizeDelta;
				return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
			}
		}
		public Vector2 anchorMin { get => m_anchorMin; set => Keep(() => m_anchorMin = value); }
		public Vector2 anchorMax { get => m_anchorMax; set => Keep(() => m_anchorMax = value); }
		public Vector2 pivot { get => m_pivot; set => Keep(() => m_pivot = value); }
		public Vector2 sizeDelta { get => m_sizeDelta; set => m_sizeDelta = value; }
		public Vector2 anchoredPosition
		{
			get => (Vector2)localPosition - AnchorReference();
			set { var r = AnchorReference(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D
		{
			get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
			set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
		}
		public Vector2 offsetMin
		{
			get => anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot);
			set
			{
				var d = value - offsetMin;
				var ap = anchoredPosition;
				m_sizeDelta -= d;
				anchoredPosition = ap + Vector2.Scale(d, Vector2.one - m_pivot);
			}
		}
		public Vector2 offsetMax
		{
			get => anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot);
			set
			{
				var d = value - offsetMax;
				var ap = anchoredPosition;
				m_sizeDelta += d;
				anchoredPosition = ap + Vector2.Scale(d, m_pivot);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			int i = (int)axis;
			var s = m_sizeDelta;
			s[i] = size - ParentSize()[i] * (m_anchorMax[i] - m_anchorMin[i]);
			m_sizeDelta = s;
		}
		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
			bool end = edge == Edge.Top || edge == Edge.Right;
			Vector2 amin = m_anchorMin, amax = m_anchorMax, sd = m_sizeDelta;
			amin[i] = amax[i] = end ? 1f : 0f;
			sd[i] = size;
			m_anchorMin = amin; m_anchorMax = amax; m_sizeDelta = sd;
			var ap = anchoredPosition;
			ap[i] = end ? -inset - size * (1f - m_pivot[i]) : inset + size * m_pivot[i];
			anchoredPosition = ap;
		}
		public void GetLocalCorners(Vector3[] corners)
		{
			var r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin, 0f);
			corners[1] = new Vector3(r.xMin, r.yMax, 0f);
			corners[2] = new Vector3(r.xMax, r.yMax, 0f);
			corners[3] = new Vector3(r.xMax, r.yMin, 0f);
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			GetLocalCorners(corners);
			for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
		}
		/// <summary>
		/// Empty, unlike Unity, which forces a layout recompute; here rect is worked out again on
		/// every read.
		/// </summary>
		public void ForceUpdateRectTransforms() { }
	}
}
