// Part of the Unity engine stand-in: a web form, encoded as application/x-www-form-urlencoded, or multipart/form-data once binary data is added.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine {
	public class WWWForm {
		readonly List<string> names = new List<string>();
		readonly List<byte[]> values = new List<byte[]>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> types = new List<string>();
		readonly byte[] boundary = UnityWebRequest.GenerateBoundary();
		bool multipart;

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) {
			names.Add(fieldName); values.Add(e.GetBytes(value ?? "")); fileNames.Add(null); types.Add("text/plain; charset=\"" + e.WebName + "\"");
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) {
			multipart = true;
			if (mimeType == null) mimeType = fileName != null && fileName.EndsWith(".png") ? "image/png" : "application/octet-stream";
			names.Add(fieldName); values.Add(contents ?? new byte[0]); fileNames.Add(fileName ?? fieldName + ".dat"); types.Add(mimeType);
		}

		public Dictionary<string, string> headers {
			get {
				var h = new Dictionary<string, string>();
				h["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + Encoding.UTF8.GetString(boundary) + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data {
			get {
				var o = new MemoryStream();
				if (multipart) {
					string b = Encoding.UTF8.GetString(boundary);
					for (int i = 0; i < names.Count; i++) {
						var sb = new StringBuilder();
						sb.Append("--").Append(b).Append("\r\n");
						sb.Append("Content-Type: ").Append(types[i]).Append("\r\n");
						sb.Append("Content-disposition: form-data; name=\"").Append(names[i]).Append('"');
						if (fileNames[i] != null) sb.Append("; filename=\"").Append(fileNames[i]).Append('"');
						sb.Append("\r\n\r\n");
						Write(o, Encoding.UTF8.GetBytes(sb.ToString()));
						Write(o, values[i]);
						Write(o, Encoding.UTF8.GetBytes("\r\n"));
					}
					Write(o, Encoding.UTF8.GetBytes("--" + b + "--\r\n"));
				} else {
					for (int i = 0; i < names.Count; i++) {
						if (i > 0) o.WriteByte((byte)'&');
						Write(o, Encoding.UTF8.GetBytes(WWW.EscapeURL(names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(values[i]))));
					}
				}
				return o.ToArray();
			}
		}
		static void Write(Stream s, byte[] b) { s.Write(b, 0, b.Length); }
	}
}
