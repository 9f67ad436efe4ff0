// Part of the Unity engine stand-in. Kept in a text file: $UNITY_PLAYERPREFS, or ~/.config/unity-standin/playerprefs.txt.
// Each line: key<TAB>type(i/f/s)<TAB>value, with \\, \t and \n escaped. Written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

	public static class PlayerPrefs
	{
		static readonly object s_lock = new object();
		static Dictionary<string, KeyValuePair<char, string>> s_data;
		static string s_loadedFrom;

		static string FilePath
		{
			get
			{
				var env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
				if (!string.IsNullOrEmpty(env)) return env;
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity-standin", "playerprefs.txt");
			}
		}
		static Dictionary<string, KeyValuePair<char, string>> Data
		{
			get
			{
				var path = FilePath;
				if (s_data != null && s_loadedFrom == path) return s_data;
				s_loadedFrom = path;
				s_data = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(path))
					foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
					{
						var p = line.Split('\t');
						if (p.Length == 3 && p[1].Length == 1) s_data[Unescape(p[0])] = new KeyValuePair<char, string>(p[1][0], Unescape(p[2]));
					}
				return s_data;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
		static void Set(string key, char type, string value)
		{
			// Each Set rewrites the whole file at once; Unity keeps changes in memory until Save
			// is called or the application quits.
			lock (s_lock) { Data[key ?? ""] = new KeyValuePair<char, string>(type, value ?? ""); Save(); }
		}
		static bool TryGet(string key, char type, out string value)
		{
			lock (s_lock)
			{
				if (Data.TryGetValue(key ?? "", out var v) && v.Key == type) { value = v.Value; return true; }
				value = null;
				return false;
			}
		}

		public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, 's', value);
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => TryGet(key, 'i', out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => TryGet(key, 'f', out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => TryGet(key, 's', out var v) ? v : defaultValue;
		public static bool HasKey(string key) { lock (s_lock) return Data.ContainsKey(key ?? ""); }
		public static void DeleteKey(string key) { lock (s_lock) { if (Data.Remove(key ?? "")) Save(); } }
		public static void DeleteAll() { lock (s_lock) { Data.Clear(); Save(); } }
		public static void Save()
		{
			lock (s_lock)
			{
				var path = FilePath;
				var dir = Path.GetDirectoryName(path);
				if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
				var sb = new StringBuilder();
				foreach (var kv in Data) sb.Append(Escape(kv.Key)).Append('\t').Append(kv.Value.Key).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
				File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
			}
		}
	}
}
