// Part of the Unity engine stand-in: textures hold their pixels; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine.Experimental.Rendering {
	public enum GraphicsFormat { R8G8B8A8_UNorm = 4 }
	public enum TextureCreationFlags { None = 0, MipChain = 1 }
}

namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

	public class Texture : Object {
		protected int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public int anisoLevel = 1;
	}

	public class Texture2D : Texture {
		Color32[] pixels;
		byte[] loadedBytes;
		public TextureFormat format { get; private set; }
		public bool mipmap;
		public int mipmapCount { get { return mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(w, h), 2)) : 1; } }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipmap) : this(width, height, textureFormat, mipmap, false) { }
		public Texture2D(int width, int height, Experimental.Rendering.GraphicsFormat format, Experimental.Rendering.TextureCreationFlags flags) : this(width, height, TextureFormat.RGBA32, flags == Experimental.Rendering.TextureCreationFlags.MipChain) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipmap, bool linear) {
			w = Math.Max(1, width); h = Math.Max(1, height); format = textureFormat; this.mipmap = mipmap;
			pixels = new Color32[w * h];
		}

		public override int width { get { return w; } set { throw new UnityException("Can't set width of a Texture2D"); } }
		public override int height { get { return h; } set { throw new UnityException("Can't set height of a Texture2D"); } }

		/// <summary>
		/// Coordinates outside the texture are clamped to the edge here whatever wrapMode holds,
		/// and GetPixelBilinear and the block GetPixels inherit this; Unity repeats them when
		/// wrapMode is Repeat.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) { pixels[y * w + x] = color; loadedBytes = null; } }
		public Color GetPixelBilinear(float u, float v) {
			float fx = u * w - 0.5f, fy = v * h - 0.5f;
			int x0 = Mathf.FloorToInt(fx), y0 = Mathf.FloorToInt(fy);
			float tx = fx - x0, ty = fy - y0;
			Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.Lerp(a, b, ty);
		}
		public Color[] GetPixels() { var r = new Color[pixels.Length]; for (int i = 0; i < r.Length; i++) r[i] = pixels[i]; return r; }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
			var r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
		/// <summary>
		/// The mip level is ignored and the full-size pixels come back, where Unity returns the
		/// smaller array of that level.
		/// </summary>
		public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }
		public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) {
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public void SetPixels32(Color32[] colors) {
			if (colors.Length < pixels.Length) throw new UnityException("Texture2D.SetPixels32: size of data to be filled was larger than array size");
			Array.Copy(colors, pixels, pixels.Length); loadedBytes = null;
		}
		/// <summary>
		/// Apply does nothing here because readers see the held pixels at once, whereas Unity needs
		/// it to upload changes to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public void Compress(bool highQuality) { }
		/// <summary>
		/// Resize clears every pixel to transparent black, while Unity leaves the contents
		/// undefined.
		/// </summary>
		public bool Resize(int width, int height) { w = width; h = height; pixels = new Color32[w * h]; loadedBytes = null; return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }

		// Reads from the active render target: nothing is rendered, so the region reads as the target's held pixels or black.
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) {
			var rt = RenderTexture.active;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++) {
					Color32 c = rt != null ? rt.ReadPixel((int)source.x + i, (int)source.y + j) : new Color32(0, 0, 0, 255);
					SetPixel(destX + i, destY + j, c);
				}
		}

		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		/// <summary>
		/// Only the size is read from the PNG or JPEG header and the pixels stay transparent black,
		/// unlike Unity, which decodes the image; the file bytes are kept for EncodeToPNG or
		/// EncodeToJPG to return unchanged.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable) {
			if (data == null || data.Length < 4) return false;
			int iw, ih;
			if (!ImageSize(data, out iw, out ih)) return false;
			w = iw; h = ih; pixels = new Color32[w * h];
			if (data[0] == 0x89) format = TextureFormat.ARGB32; else format = TextureFormat.RGB24;
			loadedBytes = data;
			return true;
		}

		static bool ImageSize(byte[] d, out int iw, out int ih) {
			iw = ih = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G') {
				iw = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				ih = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return iw > 0 && ih > 0;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8) {
				int p = 2;
				while (p + 9 < d.Length) {
					if (d[p] != 0xFF) { p++; continue; }
					byte m = d[p + 1];
					if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7) || m == 0xFF) { p += m == 0xFF ? 1 : 2; continue; }
					int len = (d[p + 2] << 8) | d[p + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) {
						ih = (d[p + 5] << 8) | d[p + 6]; iw = (d[p + 7] << 8) | d[p + 8];
						return iw > 0 && ih > 0;
					}
					p += 2 + len;
				}
			}
			return false;
		}

		public byte[] EncodeToPNG() {
			if (loadedBytes != null && loadedBytes[0] == 0x89) return loadedBytes;
			return EncodePng(pixels, w, h);
		}
		// No JPEG encoder here: the image is held as PNG bytes (readers that sniff the header load it).
		public byte[] EncodeToJPG() { return EncodeToJPG(75); }
		public byte[] EncodeToJPG(int quality) {
			if (loadedBytes != null && loadedBytes[0] == 0xFF) return loadedBytes;
			return EncodePng(pixels, w, h);
		}

		internal static byte[] EncodePng(Color32[] px, int pw, int ph) {
			var raw = new MemoryStream();
			for (int y = ph - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < pw; x++) { var c = px[y * pw + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			var o = new MemoryStream();
			o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var ihdr = new byte[13];
			Be(ihdr, 0, pw); Be(ihdr, 4, ph); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static void Be(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data) {
			var hdr = new byte[8]; Be(hdr, 0, data.Length);
			for (int i = 0; i < 4; i++) hdr[4 + i] = (byte)type[i];
			s.Write(hdr, 0, 8); s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++) crc = Crc(crc, hdr[i]);
			foreach (var b in data) crc = Crc(crc, b);
			var t = new byte[4]; Be(t, 0, (int)~crc); s.Write(t, 0, 4);
		}
		static uint Crc(uint c, byte b) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; return c; }
	}
}
