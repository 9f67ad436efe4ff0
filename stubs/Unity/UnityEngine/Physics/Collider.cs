// Part of the Unity engine stand-in: colliders hold their shape; only a character controller's fall is stopped by them.
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		internal virtual Bounds LocalBounds { get { return new Bounds(); } }
		/// <summary>
		/// The box is built whether or not the collider is enabled; Unity returns empty bounds for
		/// a disabled collider or an inactive GameObject.
		/// </summary>
		public Bounds bounds {
			get {
				Bounds lb = LocalBounds;
				Vector3 c = lb.center, e = lb.extents;
				var b = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2f); } }
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Bounds LocalBounds {
			get { var s = Vector3.one * radius * 2f; s[direction] = Mathf.Max(height, radius * 2f); return new Bounds(center, s); }
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
		public bool convex;
		internal override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); } }
	}

	public class CharacterController : Collider {
		public Vector3 center;
		public float radius = 0.5f, height = 2f, slopeLimit = 45f, stepOffset = 0.3f;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }
		internal override Bounds LocalBounds { get { return new Bounds(center, new Vector3(radius * 2f, height, radius * 2f)); } }
		// The move is made in full, except that a downward move stops on the top of a solid collider below (of another object).
		public CollisionFlags Move(Vector3 motion) {
			Vector3 from = transform.position;
			transform.position += motion;
			isGrounded = false;
			if (motion.y < 0) {
				Bounds b = bounds;
				foreach (var c in FindObjectsOfType<Collider>()) {
					if (!c.enabled || c.isTrigger || c.transform.root == transform.root || !c.gameObject.activeInHierarchy) continue;
					Bounds o = c.bounds;
					if (b.min.y <= o.max.y && b.min.y - motion.y >= o.max.y - 0.001f && b.min.x < o.max.x && b.max.x > o.min.x && b.min.z < o.max.z && b.max.z > o.min.z) {
						transform.position += Vector3.up * (o.max.y - b.min.y);
						isGrounded = true;
						break;
					}
				}
			}
			velocity = Time.deltaTime > 0 ? (transform.position - from) / Time.deltaTime : Vector3.zero;
			return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
		}
		/// <summary>
		/// No gravity is applied and false is always returned; Unity applies gravity in SimpleMove
		/// and returns whether the controller is grounded.
		/// </summary>
		public bool SimpleMove(Vector3 speed) { Move(new Vector3(speed.x, 0, speed.z) * Time.deltaTime); return false; }
	}

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct ContactPoint {
		public Vector3 point, normal;
		public float separation;
		public Collider thisCollider, otherCollider;
	}

	public class Collision {
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public struct WheelHit {
		public Vector3 point, normal;
		public float forwardSlip, sidewaysSlip;
		public Collider collider;
	}

	public class WheelCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, motorTorque, brakeTorque, steerAngle, suspensionDistance = 0.3f;
		public bool isGrounded { get { return false; } }
		public bool GetGroundHit(out WheelHit hit) { hit = default(WheelHit); return false; }
		/// <summary>
		/// The pose leaves out suspension travel and wheel spin, both of which Unity includes.
		/// </summary>
		public void GetWorldPose(out Vector3 pos, out Quaternion quat) {
			pos = transform.TransformPoint(center);
			quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
		}
	}
}
