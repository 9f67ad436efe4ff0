// Part of the Unity engine stand-in: frustum planes from a camera's projection, and plane/box tests (real maths).
namespace UnityEngine {
	public static class GeometryUtility {
		// Left, right, bottom, top, near, far; normals point into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera) {
			float n = camera.nearClipPlane, f = camera.farClipPlane;
			Vector3 nbl = camera.ViewportToWorldPoint(new Vector3(0, 0, n)), nbr = camera.ViewportToWorldPoint(new Vector3(1, 0, n));
			Vector3 ntl = camera.ViewportToWorldPoint(new Vector3(0, 1, n)), ntr = camera.ViewportToWorldPoint(new Vector3(1, 1, n));
			Vector3 fbl = camera.ViewportToWorldPoint(new Vector3(0, 0, f)), fbr = camera.ViewportToWorldPoint(new Vector3(1, 0, f));
			Vector3 ftl = camera.ViewportToWorldPoint(new Vector3(0, 1, f)), ftr = camera.ViewportToWorldPoint(new Vector3(1, 1, f));
			Vector3 inside = (nbl + ntr + fbl + ftr) * 0.25f;
			var planes = new[] {
				new Plane(nbl, ftl, fbl), new Plane(nbr, fbr, ftr), new Plane(nbl, fbl, fbr),
				new Plane(ntl, ftr, ftl), new Plane(nbl, nbr, ntr), new Plane(fbl, ftl, ftr)
			};
			for (int i = 0; i < planes.Length; i++) if (planes[i].GetDistanceToPoint(inside) < 0) planes[i] = planes[i].flipped;
			return planes;
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) {
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (var p in planes) {
				Vector3 nn = p.normal;
				float r = e.x * Mathf.Abs(nn.x) + e.y * Mathf.Abs(nn.y) + e.z * Mathf.Abs(nn.z);
				if (p.GetDistanceToPoint(c) + r < 0) return false;
			}
			return true;
		}
	}

	public sealed class LightProbeGroup : Behaviour {
		public Vector3[] probePositions = new Vector3[0];
	}
}
