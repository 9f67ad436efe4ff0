// Part of the Unity engine stand-in.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }
		public string text => Encoding.UTF8.GetString(m_bytes);
		public byte[] bytes => m_bytes;
		public override string ToString() => text;
	}
}
