// Part of the Unity engine stand-in: web requests made for real over HTTP (System.Net.Http) on a background task; results are handed to the handlers on the thread that sees the request done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking {
	public class UnityWebRequestAsyncOperation : AsyncOperation {
		public UnityWebRequest webRequest { get; internal set; }
		public override bool isDone { get { return webRequest.isDone; } }
		public override float progress { get { return webRequest.downloadProgress; } }
	}

	public class UnityWebRequest : IDisposable {
		public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }
		public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";

		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseCookies = false, AutomaticDecompression = DecompressionMethods.All }) { Timeout = Timeout.InfiniteTimeSpan };

		sealed class Response { public long code; public string reason; public byte[] body; public Dictionary<string, string> headers; public string netError; }

		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, string> responseHeaders;
		readonly object gate = new object();
		Task<Response> task;
		CancellationTokenSource cancel;
		UnityWebRequestAsyncOperation op;
		volatile bool done;

		public string url { get; set; }
		public Uri uri { get { return new Uri(url); } set { url = value.AbsoluteUri; } }
		public string method { get; set; } = kHttpVerbGET;
		public int timeout { get; set; }
		/// <summary>
		/// Never read here; Unity uses it to send the upload with chunked transfer encoding.
		/// </summary>
		public bool chunkedTransfer { get; set; }
		/// <summary>
		/// Never passed to the HTTP client, which follows redirects up to its own default limit;
		/// Unity stops after this many.
		/// </summary>
		public int redirectLimit { get; set; } = 32;
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;
		public long responseCode { get; private set; }
		internal string reasonPhrase;
		public string error { get; private set; }
		public Result result { get; private set; }
		public bool isNetworkError { get { return isDone && result == Result.ConnectionError; } }
		public bool isHttpError { get { return isDone && result == Result.ProtocolError; } }
		public bool isModifiable { get { return task == null; } }
		public ulong downloadedBytes { get; private set; }
		public ulong uploadedBytes { get; private set; }
		/// <summary>
		/// Jumps from 0 to 1 when the request is seen done; Unity reports partial progress while
		/// data arrives.
		/// </summary>
		public float downloadProgress { get { return isDone ? 1f : (task == null ? -1f : 0f); } }
		public float uploadProgress { get { return isDone ? 1f : (task == null ? -1f : 0f); } }

		public UnityWebRequest() { }
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(Uri uri) { this.uri = uri; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) {
			this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
		}

		public bool isDone {
			get {
				if (!done && task != null && task.IsCompleted) Finish();
				return done;
			}
		}

		public void SetRequestHeader(string name, string value) {
			if (task != null) throw new InvalidOperationException("UnityWebRequest has already been sent and its request headers cannot be altered");
			requestHeaders[name] = value;
		}
		public string GetRequestHeader(string name) { string v; return requestHeaders.TryGetValue(name, out v) ? v : null; }
		public string GetResponseHeader(string name) {
			string v;
			return responseHeaders != null && responseHeaders.TryGetValue(name, out v) ? v : null;
		}
		public Dictionary<string, string> GetResponseHeaders() { return responseHeaders == null ? null : new Dictionary<string, string>(responseHeaders); }

		[Obsolete("Use SendWebRequest")]
		public AsyncOperation Send() { return SendWebRequest(); }
		public UnityWebRequestAsyncOperation SendWebRequest() {
			if (task != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin request");
			op = new UnityWebRequestAsyncOperation { webRequest = this };
			result = Result.InProgress;
			cancel = new CancellationTokenSource();
			string u = url, m = method;
			var headers = requestHeaders.ToList();
			byte[] body = uploadHandler != null ? uploadHandler.data : null;
			string contentType = uploadHandler != null ? uploadHandler.contentType : null;
			int seconds = timeout;
			var token = cancel.Token;
			task = Task.Run(() => Run(u, m, headers, body, contentType, seconds, token));
			return op;
		}

		public void Abort() {
			if (task == null || done) return;
			cancel.Cancel();
		}

		public void Dispose() {
			if (cancel != null && !done) cancel.Cancel();
			if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
			if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
		}

		static async Task<Response> Run(string url, string method, List<KeyValuePair<string, string>> headers, byte[] body, string contentType, int seconds, CancellationToken token) {
			Uri uri;
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) return new Response { netError = "Malformed URL" };
			if (uri.IsFile) {
				try { return new Response { code = 200, body = File.ReadAllBytes(uri.LocalPath), headers = new Dictionary<string, string>() }; }
				catch (Exception) { return new Response { netError = "Cannot connect to destination host" }; }
			}
			if (uri.Scheme != "http" && uri.Scheme != "https") return new Response { netError = "Unsupported Protocol" };
			using (var linked = CancellationTokenSource.CreateLinkedTokenSource(token)) {
				if (seconds > 0) linked.CancelAfter(TimeSpan.FromSeconds(seconds));
				try {
					var msg = new HttpRequestMessage(new HttpMethod(method), uri);
					if (body != null) msg.Content = new ByteArrayContent(body);
					foreach (var h in headers)
						if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null) {
							msg.Content.Headers.Remove(h.Key);
							msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					if (msg.Content != null && msg.Content.Headers.ContentType == null && contentType != null)
						msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					using (var resp = await client.SendAsync(msg, HttpCompletionOption.ResponseContentRead, linked.Token).ConfigureAwait(false)) {
						var r = new Response { code = (int)resp.StatusCode, reason = resp.ReasonPhrase, headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) };
						foreach (var h in resp.Headers.Concat(resp.Content.Headers)) r.headers[h.Key] = string.Join(", ", h.Value);
						r.body = await resp.Content.ReadAsByteArrayAsync(linked.Token).ConfigureAwait(false);
						return r;
					}
				} catch (OperationCanceledException) {
					return new Response { netError = token.IsCancellationRequested ? "Request aborted" : "Request timeout" };
				} catch (HttpRequestException e) {
					var se = e.InnerException as System.Net.Sockets.SocketException;
					bool dns = se != null && (se.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound || se.SocketErrorCode == System.Net.Sockets.SocketError.NoData);
					return new Response { netError = dns ? "Cannot resolve destination host" : "Cannot connect to destination host" };
				} catch (Exception) {
					return new Response { netError = "Cannot connect to destination host" };
				}
			}
		}

		void Finish() {
			lock (gate) {
				if (done) return;
				var r = task.Result;
				responseCode = r.code;
				reasonPhrase = r.reason;
				responseHeaders = r.headers;
				if (r.netError != null) {
					error = r.netError;
					result = Result.ConnectionError;
				} else {
					downloadedBytes = (ulong)(r.body != null ? r.body.Length : 0);
					uploadedBytes = (ulong)(uploadHandler != null && uploadHandler.data != null ? uploadHandler.data.Length : 0);
					if (downloadHandler != null) downloadHandler.httpFailed = r.code >= 400;
					// The handler gets the body only after all of it has been read, unlike Unity,
					// which passes data to handlers as it arrives.
					string handlerError = downloadHandler != null ? downloadHandler.Deliver(r.body ?? new byte[0], GetResponseHeader("Content-Length")) : null;
					if (r.code >= 400) { error = "HTTP/1.1 " + r.code + " " + r.reason; result = Result.ProtocolError; }
					else if (handlerError != null) { error = handlerError; result = Result.DataProcessingError; }
					else result = Result.Success;
				}
				done = true;
			}
			op.StandInComplete();
		}

		// ---- factories ----
		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
		public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
		public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }
		public static UnityWebRequest Put(string uri, byte[] bodyData) {
			return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData) { contentType = "application/octet-stream" });
		}
		public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }
		public static UnityWebRequest Post(string uri, string postData) {
			return Posted(uri, Encoding.UTF8.GetBytes(WWW.EscapeURL(postData ?? "")), "application/x-www-form-urlencoded");
		}
		public static UnityWebRequest Post(string uri, WWWForm formData) {
			var r = Posted(uri, formData.data, null);
			foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
			return r;
		}
		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) {
			var f = new WWWForm();
			foreach (var kv in formFields) f.AddField(kv.Key, kv.Value);
			return Post(uri, f);
		}
		public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections) {
			byte[] boundary = GenerateBoundary();
			byte[] body = SerializeFormSections(multipartFormSections, boundary);
			return Posted(uri, body, "multipart/form-data; boundary=" + Encoding.UTF8.GetString(boundary));
		}
		static UnityWebRequest Posted(string uri, byte[] body, string contentType) {
			var up = new UploadHandlerRaw(body) { contentType = contentType };
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
		}
		public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0u); }
		public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null); }
		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, version, crc), null); }
		public static UnityWebRequest GetTexture(string uri) { return UnityWebRequestTexture.GetTexture(uri); }

		public static string EscapeURL(string s) { return WWW.EscapeURL(s); }
		public static string UnEscapeURL(string s) { return WWW.UnEscapeURL(s); }

		public static byte[] GenerateBoundary() {
			const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
			var b = new byte[40];
			var rnd = new System.Random();
			for (int i = 0; i < b.Length; i++) b[i] = (byte)chars[rnd.Next(chars.Length)];
			return b;
		}
		public static byte[] SerializeFormSections(List<IMultipartFormSection> multipartFormSections, byte[] boundary) {
			var o = new MemoryStream();
			string bnd = Encoding.UTF8.GetString(boundary);
			foreach (var s in multipartFormSections) {
				var head = new StringBuilder();
				head.Append("\r\n--").Append(bnd).Append("\r\n");
				head.Append("Content-Disposition: form-data; name=\"").Append(s.sectionName).Append('"');
				if (!string.IsNullOrEmpty(s.fileName)) head.Append("; filename=\"").Append(s.fileName).Append('"');
				head.Append("\r\n");
				if (!string.IsNullOrEmpty(s.contentType)) head.Append("Content-Type: ").Append(s.contentType).Append("\r\n");
				head.Append("\r\n");
				var hb = Encoding.UTF8.GetBytes(head.ToString());
				o.Write(hb, 0, hb.Length);
				var data = s.sectionData ?? new byte[0];
				o.Write(data, 0, data.Length);
			}
			var end = Encoding.UTF8.GetBytes("\r\n--" + bnd + "--");
			o.Write(end, 0, end.Length);
			return o.ToArray();
		}
	}

	public interface IMultipartFormSection {
		string sectionName { get; }
		byte[] sectionData { get; }
		string fileName { get; }
		string contentType { get; }
	}

	public class MultipartFormDataSection : IMultipartFormSection {
		public string sectionName { get; private set; }
		public byte[] sectionData { get; private set; }
		public string fileName { get { return null; } }
		public string contentType { get; private set; }
		public MultipartFormDataSection(string name, string data) : this(name, Encoding.UTF8.GetBytes(data ?? ""), "text/plain; encoding=utf-8") { }
		public MultipartFormDataSection(string data) : this(null, data) { }
		public MultipartFormDataSection(string name, byte[] data, string contentType = null) { sectionName = name; sectionData = data; this.contentType = contentType; }
	}

	public class MultipartFormFileSection : IMultipartFormSection {
		public string sectionName { get; private set; }
		public byte[] sectionData { get; private set; }
		public string fileName { get; private set; }
		public string contentType { get; private set; }
		public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType) {
			sectionName = name ?? "file"; sectionData = data; this.fileName = string.IsNullOrEmpty(fileName) ? "file.dat" : fileName; this.contentType = contentType ?? "application/octet-stream";
		}
		public MultipartFormFileSection(byte[] data) : this(null, data, null, null) { }
		public MultipartFormFileSection(string name, string data, Encoding dataEncoding, string fileName)
			: this(name, (dataEncoding ?? Encoding.UTF8).GetBytes(data ?? ""), fileName, "text/plain; charset=" + (dataEncoding ?? Encoding.UTF8).WebName) { }
	}

	public static class UnityWebRequestTexture {
		public static UnityWebRequest GetTexture(string uri) { return GetTexture(uri, false); }
		public static UnityWebRequest GetTexture(string uri, bool nonReadable) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null); }
	}

	public static class UnityWebRequestAssetBundle {
		public static UnityWebRequest GetAssetBundle(string uri) { return UnityWebRequest.GetAssetBundle(uri, 0u); }
		public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return UnityWebRequest.GetAssetBundle(uri, crc); }
		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) { return UnityWebRequest.GetAssetBundle(uri, version, crc); }
	}

	public static class UnityWebRequestMultimedia {
		public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null); }
	}
}
