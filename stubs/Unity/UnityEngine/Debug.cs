// Part of the Unity engine stand-in. Messages go to the console as "[Log] ...", "[Warning] ...", "[Error] ...".
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static readonly object s_lock = new object();
		/// <summary>
		/// This is fixed at true here, while in Unity it is false in a release player.
		/// </summary>
		public static bool isDebugBuild => true;
		public static bool developerConsoleVisible { get; set; }

		static string Text(object m) => m == null ? "Null" : m.ToString();
		internal static void Write(LogType type, string message, string stack)
		{
			string prefix = type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : "[Error] ";
			lock (s_lock) Console.WriteLine(prefix + message);
			LogHistory.Add(type, message);
			Application.RaiseLog(message, stack ?? "", type);
		}

		public static void Log(object message) => Write(LogType.Log, Text(message), null);
		/// <summary>
		/// Each overload that takes a context object drops it, while in Unity the Editor console
		/// uses it to select that object when the message is clicked.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, Text(message), null);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
		public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
		public static void LogWarning(object message) => Write(LogType.Warning, Text(message), null);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, Text(message), null);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
		public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
		public static void LogError(object message) => Write(LogType.Error, Text(message), null);
		public static void LogError(object message, Object context) => Write(LogType.Error, Text(message), null);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
		public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
		public static void LogException(Exception exception) => LogException(exception, null);
		public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message + "\n" + exception.StackTrace, exception.StackTrace);
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Text(message), null); }
		public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
		public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, Text(message), null); }
		public static void LogAssertion(object message) => Write(LogType.Assert, Text(message), null);
		public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args), null); }

		/// <summary>
		/// The DrawLine and DrawRay overloads draw nothing, while in Unity they draw lines in the
		/// Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
		/// <summary>
		/// This does nothing here, while in Unity it pauses the Editor.
		/// </summary>
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
	}
}
