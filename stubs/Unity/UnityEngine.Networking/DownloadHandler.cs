// Part of the Unity engine stand-in: download and upload handlers; the downloaded bytes are handed over when the request is seen done.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking {
	public class DownloadHandler : IDisposable {
		internal byte[] received;
		internal bool httpFailed;
		public bool isDone { get; internal set; }
		public string error { get; internal set; }
		public byte[] data { get { return GetData(); } }
		public string text { get { return GetText(); } }

		protected virtual byte[] GetData() { return received; }
		protected virtual string GetText() { return DecodeText(GetData()); }
		protected virtual bool ReceiveData(byte[] data, int dataLength) { return true; }
		protected virtual void ReceiveContentLengthHeader(ulong contentLength) { }
		protected virtual void CompleteContent() { }
		protected virtual float GetProgress() { return isDone ? 1f : 0f; }
		public virtual void Dispose() { }

		internal static string DecodeText(byte[] bytes) {
			if (bytes == null) return null;
			using (var r = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true)) return r.ReadToEnd();
		}

		// Called once the response is in: stores it, lets the handler read it, and gives an error text if the handler could not use it.
		internal virtual string Deliver(byte[] body, string contentLength) {
			received = body;
			ulong len;
			if (contentLength != null && ulong.TryParse(contentLength, out len)) ReceiveContentLengthHeader(len);
			ReceiveData(body, body.Length);
			CompleteContent();
			isDone = true;
			return error;
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler {
		public static string GetContent(UnityWebRequest www) { return www.downloadHandler.text; }
	}

	public abstract class DownloadHandlerScript : DownloadHandler {
		readonly byte[] buffer;
		public DownloadHandlerScript() { }
		public DownloadHandlerScript(byte[] preallocatedBuffer) { buffer = preallocatedBuffer; }
		protected override byte[] GetData() { return null; }
		protected override string GetText() { return null; }

		// Data reaches ReceiveData in pieces through the preallocated buffer, as Unity hands it over.
		internal override string Deliver(byte[] body, string contentLength) {
			received = null;
			ulong len;
			if (contentLength != null && ulong.TryParse(contentLength, out len)) ReceiveContentLengthHeader(len);
			if (buffer != null && buffer.Length > 0) {
				for (int at = 0; at < body.Length; at += buffer.Length) {
					int n = Math.Min(buffer.Length, body.Length - at);
					Buffer.BlockCopy(body, at, buffer, 0, n);
					if (!ReceiveData(buffer, n)) break;
				}
			} else if (body.Length > 0) ReceiveData(body, body.Length);
			CompleteContent();
			isDone = true;
			return error;
		}
	}

	public sealed class DownloadHandlerTexture : DownloadHandler {
		/// <summary>
		/// Stored but never read: the texture stays readable, unlike Unity, which frees its CPU
		/// copy when this is false.
		/// </summary>
		readonly bool readable;
		Texture2D tex;
		public DownloadHandlerTexture() : this(true) { }
		public DownloadHandlerTexture(bool readable) { this.readable = readable; }
		public Texture2D texture {
			get {
				if (tex == null && received != null) {
					tex = new Texture2D(2, 2);
					if (httpFailed || !tex.LoadImage(received)) error = "Failed to decode texture";
				}
				return tex;
			}
		}
		public static Texture2D GetContent(UnityWebRequest www) { return ((DownloadHandlerTexture)www.downloadHandler).texture; }
	}

	public sealed class DownloadHandlerAssetBundle : DownloadHandler {
		AssetBundle bundle;
		readonly string url;
		/// <summary>
		/// The crc is ignored, so no checksum is checked; Unity fails the download when a nonzero
		/// crc does not match.
		/// </summary>
		public DownloadHandlerAssetBundle(string url, uint crc) { this.url = url; }
		public DownloadHandlerAssetBundle(string url, uint version, uint crc) { this.url = url; }
		public AssetBundle assetBundle { get { if (bundle == null && received != null && !httpFailed) bundle = AssetBundle.FromBytes(received, url); return bundle; } }
		public static AssetBundle GetContent(UnityWebRequest www) { return ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle; }
	}

	public sealed class DownloadHandlerAudioClip : DownloadHandler {
		readonly string url;
		AudioClip clip;
		/// <summary>
		/// audioType is ignored here; Unity uses it to choose how the clip is decoded.
		/// </summary>
		public DownloadHandlerAudioClip(string url, AudioType audioType) { this.url = url; }
		public AudioClip audioClip { get { if (clip == null && received != null) clip = AudioClip.FromDownload(url, () => received, () => true, () => false); return clip; } }
		public static AudioClip GetContent(UnityWebRequest www) { return ((DownloadHandlerAudioClip)www.downloadHandler).audioClip; }
	}

	public sealed class DownloadHandlerFile : DownloadHandler {
		readonly string path;
		public DownloadHandlerFile(string path) { this.path = path; }
		/// <summary>
		/// Has no effect here: an aborted request never reaches the write, so no file is left to
		/// remove.
		/// </summary>
		public bool removeFileOnAbort { get; set; }
		protected override byte[] GetData() { return null; }
		protected override void CompleteContent() {
			try { Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))); File.WriteAllBytes(path, received); }
			catch (Exception e) { error = "Failed to write file: " + e.Message; }
		}
	}

	public class UploadHandler : IDisposable {
		public byte[] data { get; protected set; }
		public string contentType { get; set; }
		/// <summary>
		/// Always zero, unlike Unity, which reports how much has been sent.
		/// </summary>
		public float progress { get { return 0f; } }
		public virtual void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler {
		public UploadHandlerRaw(byte[] data) { this.data = data; }
	}
}
