// Part of the Unity engine stand-in: no navigation mesh is baked, so agents hold their settings and find no path.
namespace UnityEngine.AI {
	public struct NavMeshTriangulation {
		public Vector3[] vertices;
		public int[] indices;
		public int[] areas;
	}

	public static class NavMesh {
		public static NavMeshTriangulation CalculateTriangulation() {
			return StandIn.BakedNavMesh.Triangulation ?? new NavMeshTriangulation { vertices = new Vector3[0], indices = new int[0], areas = new int[0] };
		}
	}

	public sealed class NavMeshAgent : Behaviour {
		readonly float[] areaCosts = new float[32];
		Vector3 dest;
		public float acceleration = 8f, angularSpeed = 120f, baseOffset, height = 2f, radius = 0.5f, speed = 3.5f, stoppingDistance;
		public int areaMask = -1, avoidancePriority = 50;
		public bool autoRepath = true, autoBraking = true, autoTraverseOffMeshLink = true, updatePosition = true, updateRotation = true, isStopped;
		public Vector3 nextPosition { get { return transform.position; } set { } }
		public Vector3 destination { get { return dest; } set { SetDestination(value); } }
		public Vector3 desiredVelocity { get { return Vector3.zero; } }
		public Vector3 velocity { get { return Vector3.zero; } set { } }
		public Vector3 steeringTarget { get { return transform.position; } }
		public Vector3 pathEndPosition { get { return transform.position; } }
		public bool hasPath { get { return false; } }
		public bool isOnNavMesh { get { return false; } }
		public bool isOnOffMeshLink { get { return false; } }
		public bool isPathStale { get { return false; } }
		public bool pathPending { get { return false; } }
		public float remainingDistance { get { return 0f; } }

		public bool SetDestination(Vector3 target) {
			dest = target;
			Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
			return false;
		}
		public bool Warp(Vector3 newPosition) { return false; }
		public void Move(Vector3 offset) { }
		public void Stop() { isStopped = true; }
		public void Resume() { isStopped = false; }
		public float GetAreaCost(int areaIndex) { return areaIndex >= 0 && areaIndex < 32 ? (areaCosts[areaIndex] == 0 ? 1f : areaCosts[areaIndex]) : 1f; }
		public void SetAreaCost(int areaIndex, float areaCost) { if (areaIndex >= 0 && areaIndex < 32) areaCosts[areaIndex] = areaCost; }
	}
}
