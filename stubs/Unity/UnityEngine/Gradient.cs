// Part of the Unity engine stand-in.
using System;

namespace UnityEngine
{
	public enum GradientMode { Blend, Fixed }

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha, time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		GradientColorKey[] m_color = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_alpha = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public GradientMode mode { get; set; }
		/// <summary>
		/// Any number of keys is kept here, sorted by time, while Unity allows at most eight colour
		/// keys and eight alpha keys.
		/// </summary>
		public GradientColorKey[] colorKeys { get => (GradientColorKey[])m_color.Clone(); set => m_color = Sorted(value, k => k.time); }
		public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])m_alpha.Clone(); set => m_alpha = Sorted(value, k => k.time); }
		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

		static T[] Sorted<T>(T[] keys, Func<T, float> time)
		{
			var a = (T[])(keys ?? new T[0]).Clone();
			Array.Sort(a, (x, y) => time(x).CompareTo(time(y)));
			return a;
		}

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			if (m_color.Length > 0)
			{
				int i = 0;
				while (i < m_color.Length && m_color[i].time < time) i++;
				if (i == 0) c = m_color[0].color;
				else if (i == m_color.Length) c = m_color[i - 1].color;
				else
				{
					var a = m_color[i - 1]; var b = m_color[i];
					c = mode == GradientMode.Fixed ? b.color : Color.LerpUnclamped(a.color, b.color, b.time > a.time ? (time - a.time) / (b.time - a.time) : 1f);
				}
			}
			float al = 1f;
			if (m_alpha.Length > 0)
			{
				int i = 0;
				while (i < m_alpha.Length && m_alpha[i].time < time) i++;
				if (i == 0) al = m_alpha[0].alpha;
				else if (i == m_alpha.Length) al = m_alpha[i - 1].alpha;
				else
				{
					var a = m_alpha[i - 1]; var b = m_alpha[i];
					al = mode == GradientMode.Fixed ? b.alpha : Mathf.LerpUnclamped(a.alpha, b.alpha, b.time > a.time ? (time - a.time) / (b.time - a.time) : 1f);
				}
			}
			c.a = al;
			return c;
		}
	}
}
