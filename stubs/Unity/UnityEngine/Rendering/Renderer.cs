// Part of the Unity engine stand-in: renderers hold their materials and settings; nothing is drawn.
using System.Linq;

namespace UnityEngine {
	public class Renderer : Component {
		Material[] shared = new Material[0];
		Material[] instances;
		public bool enabled = true;
		public bool receiveShadows = true;
		public bool castShadows = true;
		public bool useLightProbes = true;
		public bool motionVectors = true;
		public Transform probeAnchor;
		public int lightmapIndex = -1;
		public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0);
		public int sortingOrder;

		/// <summary>
		/// isVisible is always false here because nothing is drawn; Unity reports whether any
		/// camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return false; } }
		public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }

		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { sharedMaterials = new[] { value }; } }
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instances = null; } }
		public Material material {
			get { var m = materials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterial = value; instances = (Material[])shared.Clone(); }
		}
		public Material[] materials {
			get {
				if (instances == null || instances.Length != shared.Length)
					instances = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
				shared = (Material[])instances.Clone();
				return (Material[])instances.Clone();
			}
			set { sharedMaterials = value; instances = (Material[])shared.Clone(); }
		}

		internal virtual Bounds LocalBounds { get { return new Bounds(); } }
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
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		public Mesh mesh {
			get { if (sharedMesh != null && !owned) { sharedMesh = sharedMesh.Duplicate(); sharedMesh.name = sharedMesh.name + " Instance"; owned = true; } return sharedMesh; }
			set { sharedMesh = value; owned = true; }
		}
		bool owned;
	}

	public class MeshRenderer : Renderer {
		internal override Bounds LocalBounds { get { var f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(); } }
	}

	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

	public class SkinnedMeshRenderer : Renderer {
		Mesh mesh;
		float[] weights = new float[0];
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public SkinQuality quality;
		public bool updateWhenOffscreen;
		public Bounds localBounds;
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; if (value != null) localBounds = value.bounds; } }
		internal override Bounds LocalBounds { get { return localBounds; } }

		public float GetBlendShapeWeight(int index) { return index >= 0 && index < weights.Length ? weights[index] : 0f; }
		public void SetBlendShapeWeight(int index, float value) {
			if (index < 0) return;
			if (index >= weights.Length) System.Array.Resize(ref weights, index + 1);
			weights[index] = value;
		}
		public void BakeMesh(Mesh target) {
			target.Clear();
			if (mesh == null) return;
			// BakeMesh copies the shared mesh as it stands, without bones or blend-shape weights,
			// whereas Unity bakes the current skinned and blended pose.
			var copy = mesh.Duplicate();
			target.vertices = copy.vertices; target.normals = copy.normals; target.tangents = copy.tangents; target.uv = copy.uv; target.uv2 = copy.uv2;
			target.colors32 = copy.colors32; target.boneWeights = copy.boneWeights; target.bindposes = copy.bindposes;
			target.subMeshCount = copy.subMeshCount;
			for (int i = 0; i < copy.subMeshCount; i++) target.SetTriangles(copy.GetTriangles(i), i);
			target.blendShapeNames = new System.Collections.Generic.List<string>(copy.blendShapeNames);
			target.RecalculateBounds();
		}
	}
}
