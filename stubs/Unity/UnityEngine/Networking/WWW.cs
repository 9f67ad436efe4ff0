// Part of the Unity engine stand-in: the legacy WWW download, made over real HTTP (through UnityWebRequest); yield it to wait until it is done.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine {
	public class WWW : CustomYieldInstruction, IDisposable {
		readonly UnityWebRequest req;
		Texture2D tex;
		AssetBundle bundle;

		public WWW(string url) { req = UnityWebRequest.Get(url); req.SendWebRequest(); }
		public WWW(string url, WWWForm form) {
			req = UnityWebRequest.Post(url, form);
			req.SendWebRequest();
		}
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			req = postData == null ? UnityWebRequest.Get(url)
				: new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
			if (headers != null) foreach (var h in headers) req.SetRequestHeader(h.Key, h.Value);
			req.SendWebRequest();
		}

		public string url { get { return req.url; } }
		public bool isDone { get { return req.isDone; } }
		public override bool keepWaiting { get { return !req.isDone; } }
		/// <summary>
		/// Only 0 or 1 is reported, unlike Unity, where progress rises in fractions while the
		/// download runs; uploadProgress does the same.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		/// <summary>
		/// Stays 0 until the download is done, unlike Unity, which counts bytes as they arrive.
		/// </summary>
		public int bytesDownloaded { get { return isDone ? (int)req.downloadedBytes : 0; } }

		public string error {
			get {
				if (!isDone) return null;
				if (req.result == UnityWebRequest.Result.ProtocolError) return req.responseCode + " " + req.reasonPhrase;
				return req.error;
			}
		}
		public Dictionary<string, string> responseHeaders {
			get {
				var h = isDone ? req.GetResponseHeaders() ?? new Dictionary<string, string>() : new Dictionary<string, string>();
				if (isDone && req.responseCode > 0) h["STATUS"] = "HTTP/1.1 " + req.responseCode + " " + req.reasonPhrase;
				return h;
			}
		}
		public byte[] bytes { get { return isDone && req.downloadHandler.data != null ? req.downloadHandler.data : new byte[0]; } }
		public string text { get { return isDone ? req.downloadHandler.text ?? "" : ""; } }

		// A texture that cannot be decoded reads as Unity's 8x8 "?" placeholder size.
		public Texture2D texture {
			get {
				if (tex == null) { tex = new Texture2D(2, 2); LoadImageIntoTexture(tex); }
				return tex;
			}
		}
		public Texture2D textureNonReadable { get { return texture; } }
		public void LoadImageIntoTexture(Texture2D texture) {
			if (!isDone) { Debug.LogError("You are trying to load data from a www stream which has not completed the download yet.\nYou need to yield the download or wait until isDone returns true."); return; }
			if (!texture.LoadImage(bytes)) texture.Resize(8, 8);
		}
		public AssetBundle assetBundle {
			get {
				if (bundle == null && isDone && error == null) bundle = AssetBundle.FromBytes(bytes, url);
				return bundle;
			}
		}
		public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false, AudioType.UNKNOWN); }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD, stream, AudioType.UNKNOWN); }
		/// <summary>
		/// threeD, stream and audioType are all ignored, unlike Unity, which uses the audio type to
		/// pick how the bytes are decoded.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) {
			return AudioClip.FromDownload(url, () => bytes, () => isDone, () => error != null);
		}
		public MovieTexture GetMovieTexture() {
			var mt = new MovieTexture { name = url };
			mt.ready = () => isDone;
			mt.audioClip = GetAudioClip(false, true);
			return mt;
		}

		public void Dispose() { req.Dispose(); }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e) {
			if (s == null) return null;
			var sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s)) {
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(((int)b).ToString("x2"));
			}
			return sb.ToString();
		}
		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s, Encoding e) {
			if (s == null) return null;
			var bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '+') bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2])) { bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
				else bytes.AddRange(e.GetBytes(c.ToString()));
			}
			return e.GetString(bytes.ToArray());
		}
	}
}
