using UnityEngine;

namespace App
{
	internal static partial class MeshLookupBuilder
	{
		// For each clothing vertex, the closest triangle of the skeleton's mesh within maxDistance (see FindCorrespondences).
		internal static MeshLookupResult[] FindReverseLookups(Mesh skeleton, Vector3[] clothesVertices, float maxDistance)
		{
			return FindCorrespondences(clothesVertices, maxDistance, skeleton.vertices, skeleton.triangles);
		}
	}
}
