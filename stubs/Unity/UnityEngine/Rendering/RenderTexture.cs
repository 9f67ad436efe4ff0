// Part of the Unity engine stand-in: render targets hold pixels put there by Blit/CopyTexture; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine {
	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }

	public class RenderTexture : Texture {
		static readonly List<RenderTexture> pool = new List<RenderTexture>();
		public static RenderTexture active { get; set; }
		internal Color32[] pixels;
		bool created;
		public int depth;
		public RenderTextureFormat format;
		public int antiAliasing = 1;
		/// <summary>
		/// Fixed at R8G8B8A8_UNorm whatever format is set, whereas Unity reports the format
		/// matching the texture's settings.
		/// </summary>
		public Experimental.Rendering.GraphicsFormat graphicsFormat { get { return Experimental.Rendering.GraphicsFormat.R8G8B8A8_UNorm; } }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; this.depth = depth; this.format = format; }

		/// <summary>
		/// Only sets a flag; Unity allocates the texture on the GPU.
		/// </summary>
		public bool Create() { created = true; return true; }
		public bool IsCreated() { return created; }
		public void Release() { created = false; pixels = null; }
		internal Color32 ReadPixel(int x, int y) {
			if (pixels == null || x < 0 || y < 0 || x >= w || y >= h) return new Color32(0, 0, 0, 255);
			return pixels[y * w + x];
		}
		internal void CopyFrom(Texture source) {
			var t = source as Texture2D;
			var r = source as RenderTexture;
			pixels = new Color32[w * h];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++) {
					if (t != null) pixels[y * w + x] = t.GetPixelBilinear((x + 0.5f) / w, (y + 0.5f) / h);
					else if (r != null) pixels[y * w + x] = r.ReadPixel(x * r.w / w, y * r.h / h);
				}
			created = true;
		}

		public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) {
			for (int i = 0; i < pool.Count; i++) {
				var p = pool[i];
				if (p.w == width && p.h == height && p.depth == depthBuffer && p.format == format) { pool.RemoveAt(i); return p; }
			}
			var rt = new RenderTexture(width, height, depthBuffer, format);
			rt.Create();
			return rt;
		}
		/// <summary>
		/// readWrite is ignored here; Unity uses it to choose sRGB or linear conversion.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) { return GetTemporary(width, height, depthBuffer, format); }
		public static void ReleaseTemporary(RenderTexture temp) { if (temp != null && !pool.Contains(temp)) pool.Add(temp); }
	}

	public class Cubemap : Texture {
	}
}
