// Part of the Unity engine stand-in: the recent log messages, for tests.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
	public static class LogHistory
	{
		public struct Entry { public LogType Type; public string Message; public override string ToString() => "[" + Type + "] " + Message; }
		public static int Capacity { get; set; } = 5000;
		static readonly List<Entry> s_entries = new List<Entry>();
		public static Entry[] Entries { get { lock (s_entries) return s_entries.ToArray(); } }
		public static void Clear() { lock (s_entries) s_entries.Clear(); }
		internal static void Add(LogType type, string message)
		{
			lock (s_entries)
			{
				s_entries.Add(new Entry { Type = type, Message = message });
				if (s_entries.Count > Capacity) s_entries.RemoveRange(0, s_entries.Count - Capacity);
			}
		}
	}
}
