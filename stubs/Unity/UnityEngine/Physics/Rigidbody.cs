// Part of the Unity engine stand-in: rigidbodies hold their state; forces change velocity, but nothing is simulated.
namespace UnityEngine {
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity, centerOfMass, inertiaTensor = Vector3.one;
		public Quaternion inertiaTensorRotation = Quaternion.identity;
		public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f, maxDepenetrationVelocity = 1e32f;
		public bool useGravity = true, isKinematic, freezeRotation;
		public RigidbodyInterpolation interpolation;
		bool sleeping;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		Vector3 Delta(Vector3 f, ForceMode mode) {
			switch (mode) {
				case ForceMode.VelocityChange: return f;
				case ForceMode.Impulse: return f / mass;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				default: return f * Time.fixedDeltaTime / mass;
			}
		}
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += Delta(force, mode); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(float x, float y, float z, ForceMode mode) { AddForce(transform.TransformDirection(new Vector3(x, y, z)), mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += Delta(torque, mode); }
		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque)); }
		public void AddRelativeTorque(float x, float y, float z, ForceMode mode) { AddTorque(transform.TransformDirection(new Vector3(x, y, z)), mode); }
		/// <summary>
		/// The position is ignored, so no torque results; Unity adds the torque that an off-centre
		/// force produces.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
		/// <summary>
		/// The upwardsModifier is ignored, a radius of 0 stops any force, and the push is applied
		/// as an impulse; Unity applies ForceMode.Force by default, and a radius of 0 gives full
		/// force at any distance.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) {
			Vector3 d = worldCenterOfMass - explosionPosition;
			if (d.magnitude > explosionRadius) return;
			AddForce(d.normalized * explosionForce * (1f - d.magnitude / explosionRadius), ForceMode.Impulse);
		}
		public void MovePosition(Vector3 position) { this.position = position; }
		public void MoveRotation(Quaternion rot) { rotation = rot; }
		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }
		/// <summary>
		/// Mass is left unchanged here; Unity recomputes mass from the density and the attached
		/// colliders.
		/// </summary>
		public void SetDensity(float density) { }
		public void ResetCenterOfMass() { centerOfMass = Vector3.zero; }
		public void ResetInertiaTensor() { inertiaTensor = Vector3.one; inertiaTensorRotation = Quaternion.identity; }
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass); }
		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }
		public RaycastHit[] SweepTestAll(Vector3 direction, float maxDistance, QueryTriggerInteraction queryTriggerInteraction) { return new RaycastHit[0]; }
		/// <summary>
		/// The body's position is returned as it is; Unity returns the closest point on the
		/// attached colliders' bounds.
		/// </summary>
		public Vector3 ClosestPointOnBounds(Vector3 position) { return transform.position; }
	}
}
