using System;
using UnityEngine;

namespace App {
	internal partial class MeshBlobStore {
		// Packs floats at the given bit depth: 32 bits as raw floats; fewer bits as values quantised between the
		// minimum and maximum, which lead the blob as two floats.
		internal static byte[] EncodeFloats(float[] values, EncodeFlags flags) {
			int bits = (int)flags;
			if (bits == 32) {
				byte[] raw = new byte[values.Length * 4];
				Buffer.BlockCopy(values, 0, raw, 0, raw.Length);
				return raw;
			}
			float min = values.Length == 0 ? 0f : Mathf.Min(values), max = values.Length == 0 ? 0f : Mathf.Max(values);
			// An 8-byte min/max header, then bits per value rounded up to whole bytes: 3 values at
			// 10 bits take 30 bits, so 4 bytes, 12 in all.
			byte[] blob = new byte[8 + (values.Length * bits + 7) / 8];
			Buffer.BlockCopy(new[] { min, max }, 0, blob, 0, 8);
			uint top = (1u << bits) - 1;
			for (int i = 0; i < values.Length; i++) {
				// Equal values all become 0, so a zero range is never divided by.
				uint q = max > min ? (uint)Mathf.RoundToInt((values[i] - min) / (max - min) * top) : 0u;
				for (int b = 0; b < bits; b++) {
					if ((q >> b & 1) != 0) {
						int bit = i * bits + b;
						blob[8 + bit / 8] |= (byte)(1 << (bit % 8));
					}
				}
			}
			return blob;
		}
	}

	internal static class MeshBlobVectorExtensions {
		internal static float[] ToFloatArray(this Vector3 v) {
			return Vector3Utils.ToFloatArray(v);
		}
	}
}
