/*
 * ApplyCompositing fetches a texture, by path through the URL cache or else from the item's
 * renderer, and returns a readable copy. OcclusionItemState runs on thread-pool threads. It first
 * merges vertices that share a position, then marks vertices hidden under a covering mesh by
 * casting rays along their normals against triangles picked from an APAObjectDictionary octree.
 * The finally blocks set isBuildDone and isWorkComplete even if a worker throws, and vertexLookup
 * must be built before FindOccludedVertices reads it.
 */
using System;
using System.Collections.Generic;
using App;
using UnityEngine;

public partial class AvatarLoaderBaseInternal
{
	// Gives the clothing item its base texture: the one at texturePath when given, else its own renderer's.
	internal static void ApplyCompositing(GameObject item, Action<Texture> onDone, string texturePath, Action<string> onError, Action<float> onProgress, bool lowerDetail)
	{
		Action<Texture2D> finish = delegate(Texture2D source)
		{
			if (source == null)
			{
				if (onError != null)
					onError("No texture to composite");
				return;
			}
			Texture2D result = AssetLoader.MakeReadable(source, !lowerDetail);
			if (onProgress != null)
				onProgress(1f);
			if (onDone != null)
				onDone(result);
		};
		if (!string.IsNullOrEmpty(texturePath))
		{
			AssetLoader.Texture2DFromURLCache(AppBootstrap.ToFinalResourcePath(texturePath), finish, true, true, !lowerDetail);
			return;
		}
		Renderer renderer = item != null ? item.GetComponentInChildren<Renderer>() : null;
		// A missing renderer or material, or a main texture that isn't a Texture2D, reaches finish
		// as null and reports the error.
		finish(renderer != null && renderer.sharedMaterial != null ? renderer.sharedMaterial.mainTexture as Texture2D : null);
	}

	private sealed partial class OcclusionItemState
	{
		// Thread-pool worker: vertexLookup[i] = first vertex at the same position (seams share one decision).
		public void BuildVertexLookup(object unused)
		{
			try
			{
				Dictionary<Vector3, int> first = new Dictionary<Vector3, int>();
				for (int i = 0; i < sourceVertices.Length; i++)
				{
					int j;
					// Positions match only when exactly equal, because the dictionary uses
					// Vector3.Equals, not the approximate == operator.
					if (first.TryGetValue(sourceVertices[i], out j))
					{
						vertexLookup[i] = j;
						duplicateCount++;
					}
					else
					{
						first[sourceVertices[i]] = i;
						vertexLookup[i] = i;
					}
				}
			}
			finally
			{
				isBuildDone = true;
			}
		}

		// Thread-pool worker: a vertex is hidden when it is in a deletion zone, or when a ray along its normal meets the
		// covering mesh; vertexWeights holds the distance to the cover.
		public void FindOccludedVertices(object unused)
		{
			try
			{
				for (int i = 0; i < sourceVertices.Length && !isCancelled; i++, processedCount++)
				{
					// Only the first vertex at each position is tested; its duplicates copy that
					// result in the second loop.
					if (vertexLookup[i] != i)
						continue;
					Vector3 v = sourceVertices[i];
					bool keep = true;
					if (deletionBounds != null)
						foreach (Bounds zone in deletionBounds)
							if (zone.Contains(v))
								keep = false;
					float distance;
					// The ray test runs only inside searchBounds and when this vertex has a
					// normal; otherwise the vertex stays kept unless a deletion zone removed it.
					if (keep && searchBounds.Contains(v) && sourceNormals != null && sourceNormals.Length > i && HitsCover(new Ray(v, sourceNormals[i]), out distance))
					{
						keep = false;
						vertexWeights[i] = distance;
					}
					keepVertices[i] = keep;
					if (!keep)
						hitCount++;
				}
				// This copy pass also runs after a cancel, so untested entries keep whatever
				// keepVertices already held.
				for (int i = 0; i < sourceVertices.Length; i++)
					keepVertices[i] = keepVertices[vertexLookup[i] >= 0 ? vertexLookup[i] : i];
			}
			finally
			{
				isWorkComplete = true;
			}
		}

		private bool HitsCover(Ray ray, out float distance)
		{
			distance = 0f;
			List<int> candidates = new List<int>();
			if (octTree != null && octTree.Root != null)
				Collect(octTree.Root, ray, candidates);
			else
				for (int t = 0; t + 2 < targetTriangles.Length; t += 3)
					candidates.Add(t);
			// The first hit returns, so distance is to that triangle, not necessarily the nearest
			// one.
			foreach (int t in candidates)
				if (RayTriangle(ray, targetVertices[targetTriangles[t]], targetVertices[targetTriangles[t + 1]], targetVertices[targetTriangles[t + 2]], out distance))
					return true;
			return false;
		}

		private static void Collect(APAObjectDictionary.Node node, Ray ray, List<int> into)
		{
			// When the ray misses a cell, all its children are skipped, since they lie inside it.
			if (!node.Bounds.IntersectRay(ray))
				return;
			into.AddRange(node.Triangles);
			if (node.Children != null)
				foreach (APAObjectDictionary.Node child in node.Children)
					Collect(child, ray, into);
		}

		// Moller-Trumbore, front side along the ray only.
		private static bool RayTriangle(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float distance)
		{
			distance = 0f;
			Vector3 e1 = b - a, e2 = c - a;
			Vector3 p = Vector3.Cross(ray.direction, e2);
			float det = Vector3.Dot(e1, p);
			// A near-zero determinant means the ray runs parallel to the triangle's plane.
			if (Mathf.Abs(det) < 1e-8f)
				return false;
			Vector3 s = ray.origin - a;
			float u = Vector3.Dot(s, p) / det;
			if (u < 0f || u > 1f)
				return false;
			Vector3 q = Vector3.Cross(s, e1);
			float w = Vector3.Dot(ray.direction, q) / det;
			if (w < 0f || u + w > 1f)
				return false;
			distance = Vector3.Dot(e2, q) / det;
			// Hits within 1e-5 of the origin are ignored, so a surface at the vertex itself does
			// not count as cover.
			return distance > 1e-5f;
		}
	}
}
