// Part of the Unity engine stand-in: cameras hold their settings and do real projection maths from their transform; nothing is rendered.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour {
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
		public bool orthographic, useOcclusionCulling = true, hdr;
		public bool allowHDR { get { return hdr; } set { hdr = value; } }
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public int cullingMask = -1, targetDisplay;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>
		/// Always zero, unlike Unity, which reports how fast the camera moved over the last frame.
		/// </summary>
		public Vector3 velocity { get { return Vector3.zero; } }
		float? aspectSet;
		readonly List<KeyValuePair<CameraEvent, CommandBuffer>> buffers = new List<KeyValuePair<CameraEvent, CommandBuffer>>();

		public static Camera main {
			get { return allCameras.FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); }
		}
		public static Camera[] allCameras {
			get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy).OrderBy(c => c.depth).ToArray(); }
		}
		public static int allCamerasCount { get { return allCameras.Length; } }

		float TargetW { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetH { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public Rect pixelRect { get { return new Rect(rect.x * TargetW, rect.y * TargetH, rect.width * TargetW, rect.height * TargetH); } }
		public int pixelWidth { get { return Mathf.Max(1, (int)pixelRect.width); } }
		public int pixelHeight { get { return Mathf.Max(1, (int)pixelRect.height); } }
		public float aspect { get { return aspectSet ?? (float)pixelWidth / pixelHeight; } set { aspectSet = value; } }
		public void ResetAspect() { aspectSet = null; }

		/// <summary>
		/// Empty, unlike Unity, where Render draws the camera's view into its target at once.
		/// </summary>
		public void Render() { }
		public void CopyFrom(Camera other) {
			fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane; orthographicSize = other.orthographicSize;
			depth = other.depth; orthographic = other.orthographic; useOcclusionCulling = other.useOcclusionCulling; hdr = other.hdr; clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor; cullingMask = other.cullingMask; renderingPath = other.renderingPath; targetTexture = other.targetTexture;
			rect = other.rect; aspectSet = other.aspectSet; transform.position = other.transform.position; transform.rotation = other.transform.rotation;
		}
		/// <summary>
		/// Buffers are only stored and never run, unlike Unity, which executes each one at its
		/// camera event.
		/// </summary>
		public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) { buffers.Add(new KeyValuePair<CameraEvent, CommandBuffer>(evt, buffer)); }
		public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer) { buffers.RemoveAll(b => b.Key == evt && b.Value == buffer); }

		// Half extents of the view at distance 1 (perspective) or absolute (orthographic).
		Vector2 HalfExtents { get { float hy = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); return new Vector2(hy * aspect, hy); } }

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 he = HalfExtents;
			float d = orthographic ? 1f : (Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z);
			return new Vector3((l.x / d / he.x + 1f) * 0.5f, (l.y / d / he.y + 1f) * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position) {
			Vector2 he = HalfExtents;
			float d = orthographic ? 1f : position.z;
			var l = new Vector3((position.x * 2f - 1f) * he.x * d, (position.y * 2f - 1f) * he.y * d, position.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ViewportToScreenPoint(Vector3 position) { Rect r = pixelRect; return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z); }
		public Vector3 ScreenToViewportPoint(Vector3 position) { Rect r = pixelRect; return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z); }
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ViewportPointToRay(Vector3 position) {
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : (near - transform.position).normalized;
			return new Ray(near, dir);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
