using UnityEngine;

namespace App
{
	internal static partial class Quantizer
	{
		// Each component in [-range, range] becomes a short spanning the whole short range.
		public static short[] FixedRangeVector3ToBitArray(float[] values, float range)
		{
			short[] result = new short[3];
			for (int i = 0; i < 3; i++)
			{
				// Example: range 10 and value 5 give 0.5 × 32767 = 16383.5, rounded to 16384.
				// Values beyond ±range clamp to ±32767, and -32768 never appears. Range must be
				// positive, and values needs at least three entries.
				result[i] = (short)Mathf.RoundToInt(Mathf.Clamp(values[i] / range, -1f, 1f) * short.MaxValue);
			}
			return result;
		}

		public static float[] FixedRangeBitArrayToVector3(short[] values, float range)
		{
			float[] result = new float[3];
			for (int i = 0; i < 3; i++)
			{
				// Example: 16384 × 10 / 32767 ≈ 5.00015. The step is range / 32767.
				result[i] = values[i] * range / short.MaxValue;
			}
			return result;
		}

		internal static short[] Quantize(float[] values, float range)
		{
			return FixedRangeVector3ToBitArray(values, range);
		}

		internal static float[] Dequantize(short[] values, float range)
		{
			return FixedRangeBitArrayToVector3(values, range);
		}
	}
}
