// Part of the Unity engine stand-in: cloth holds its settings and colliders; nothing is simulated.
namespace UnityEngine {
	public struct ClothSkinningCoefficient {
		public float maxDistance, collisionSphereDistance;
	}

	public struct ClothSphereColliderPair {
		public SphereCollider first, second;
		public ClothSphereColliderPair(SphereCollider a) { first = a; second = null; }
		public ClothSphereColliderPair(SphereCollider a, SphereCollider b) { first = a; second = b; }
	}

	public sealed class Cloth : Component {
		public bool enabled = true, useGravity = true;
		public float bendingStiffness = 1f, stretchingStiffness = 1f, damping, friction = 0.5f, worldAccelerationScale = 1f, worldVelocityScale = 0.5f, clothSolverFrequency = 120f;
		public Vector3 externalAcceleration, randomAcceleration;
		public CapsuleCollider[] capsuleColliders = new CapsuleCollider[0];
		public ClothSphereColliderPair[] sphereColliders = new ClothSphereColliderPair[0];
		public ClothSkinningCoefficient[] coefficients = new ClothSkinningCoefficient[0];
	}
}
