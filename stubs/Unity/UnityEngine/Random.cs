// Part of the Unity engine stand-in.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_rng = new System.Random();

		/// <summary>
		/// Seeds feed System.Random, so sequences differ from Unity's for the same seed.
		/// </summary>
		public static void InitState(int seed) => s_rng = new System.Random(seed);
		public static int seed { set => InitState(value); }
		/// <summary>
		/// Never 1 here, nor max in the float Range; Unity includes both.
		/// </summary>
		public static float value => (float)s_rng.NextDouble();
		public static float Range(float min, float max) => min + (max - min) * (float)s_rng.NextDouble();
		public static int Range(int min, int max) => max <= min ? min : s_rng.Next(min, max);
		public static Vector2 insideUnitCircle
		{
			get { float a = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(value); return new Vector2((float)Math.Cos(a) * r, (float)Math.Sin(a) * r); }
		}
		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(1f - z * z);
				return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), z);
			}
		}
		public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
		public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
		public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
		public static Color ColorHSV(float hMin, float hMax, float sMin, float sMax, float vMin, float vMax, float aMin = 1f, float aMax = 1f)
		{
			var c = Color.HSVToRGB(Range(hMin, hMax), Range(sMin, sMax), Range(vMin, vMax), true);
			c.a = Range(aMin, aMax);
			return c;
		}
	}
}
