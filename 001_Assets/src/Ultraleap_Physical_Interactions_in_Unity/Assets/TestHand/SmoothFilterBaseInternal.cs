using System.Collections.Generic;
using UnityEngine;

public static class SmoothFilterBaseInternal {
	/// <summary>
	/// HC Laplacian smoothing (Vollmer et al.): a Laplacian step on the working vertices, then each vertex is pushed
	/// back towards the original positions by alpha and towards its neighbours' corrections by beta.
	/// </summary>
	public static Vector3[] hcFilter(Vector3[] original, Vector3[] working, int[] triangles, float alpha, float beta) {
		var neighbours = new List<int>[working.Length];
		for (int i = 0; i < working.Length; i++) neighbours[i] = new List<int>();
		for (int t = 0; t + 2 < triangles.Length; t += 3) {
			for (int k = 0; k < 3; k++) {
				int a = triangles[t + k], b = triangles[t + (k + 1) % 3];
				if (!neighbours[a].Contains(b)) neighbours[a].Add(b);
				if (!neighbours[b].Contains(a)) neighbours[b].Add(a);
			}
		}
		var smoothed = new Vector3[working.Length];
		var push = new Vector3[working.Length];
		for (int i = 0; i < working.Length; i++) {
			smoothed[i] = working[i];
			if (neighbours[i].Count > 0) {
				Vector3 sum = Vector3.zero;
				foreach (int n in neighbours[i]) sum += working[n];
				smoothed[i] = sum / neighbours[i].Count;
			}
			push[i] = smoothed[i] - (alpha * original[i] + (1f - alpha) * working[i]);
		}
		for (int i = 0; i < working.Length; i++) {
			if (neighbours[i].Count == 0) continue;
			Vector3 sum = Vector3.zero;
			foreach (int n in neighbours[i]) sum += push[n];
			smoothed[i] -= beta * push[i] + (1f - beta) / neighbours[i].Count * sum;
		}
		return smoothed;
	}
}
