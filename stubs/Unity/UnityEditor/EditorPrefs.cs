// Part of the Unity engine stand-in (editor side).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEditor
{
	// Kept in memory and in Library/EditorPrefs.txt under the project folder (the working directory), one key=value a line.
	public sealed class EditorPrefs
	{
		/// <summary>
		/// Unity keeps editor preferences per user in the registry or a preferences file, not in
		/// the project folder.
		/// </summary>
		const string File = "Library/EditorPrefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (System.IO.File.Exists(File))
					foreach (var line in System.IO.File.ReadAllLines(File))
					{
						int i = line.IndexOf('=');
						if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
					}
				return values;
			}
		}

		static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(File));
			System.IO.File.WriteAllLines(File, Values.Select(kv => kv.Key + "=" + kv.Value));
		}

		public static bool GetBool(string key, bool defaultValue = false)
		{
			return Values.TryGetValue(key, out var v) ? v == "1" : defaultValue;
		}

		public static void SetBool(string key, bool value)
		{
			Values[key] = value ? "1" : "0";
			Save();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out var v) ? v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}
	}
}
