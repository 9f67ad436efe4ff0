// Part of the Unity engine stand-in: the navigation mesh a scene would have baked; a host or test sets it.
namespace UnityEngine.StandIn {
	public static class BakedNavMesh {
		public static AI.NavMeshTriangulation? Triangulation;
	}
}
