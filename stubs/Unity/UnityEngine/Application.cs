// Part of the Unity engine stand-in. Runs as the editor's play mode: isEditor is true.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7,
		IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15, LinuxEditor = 16, WebGLPlayer = 17,
		MetroPlayerX86 = 18, WSAPlayerX86 = 18, MetroPlayerX64 = 19, WSAPlayerX64 = 19, MetroPlayerARM = 20, WSAPlayerARM = 20, WP8Player = 21,
		BB10Player = 22, BlackBerryPlayer = 22, TizenPlayer = 23, PSP2 = 24, PS4 = 25, PSM = 26, XboxOne = 27, SamsungTVPlayer = 28, WiiU = 30,
		tvOS = 31, Switch = 32, Lumin = 33, Stadia = 34, WP = 21
	}
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French,
		German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
		Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
		ChineseTraditional, Unknown, Hungarian = 18
	}
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static void RegisterLogCallback(LogCallback handler) => logMessageReceived += handler;
		internal static void RaiseLog(string condition, string stack, LogType type)
		{
			logMessageReceivedThreaded?.Invoke(condition, stack, type);
			logMessageReceived?.Invoke(condition, stack, type);
		}

		public static bool isEditor => true;
		public static bool isPlaying { get; set; } = true;
		public static bool isMobilePlatform => false;
		public static bool isConsolePlatform => false;
		public static bool isFocused => true;
		public static RuntimePlatform platform => RuntimePlatform.LinuxEditor;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version { get; set; } = "1.0";
		public static string unityVersion => "2019.4.0f1";
		public static string productName { get; set; } = "Client";
		public static string companyName { get; set; } = "DefaultCompany";
		public static string identifier { get; set; } = "com.DefaultCompany.Client";
		public static string absoluteURL { get; set; } = "";
		public static string srcValue => "";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; } = true;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

		// Stand-in: the folder that dataPath, persistentDataPath, ... are made under.
		public static string StandInRoot { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
		static string Dir(params string[] parts)
		{
			var p = Path.Combine(StandInRoot, Path.Combine(parts));
			Directory.CreateDirectory(p);
			return p;
		}
		public static string dataPath => Dir("Assets");
		public static string streamingAssetsPath => Dir("Assets", "StreamingAssets");
		public static string persistentDataPath => Dir("persistent");
		public static string temporaryCachePath => Dir("cache");

		/// <summary>
		/// Quit only sets a flag and exitCode is ignored; Unity ignores Quit in the editor and
		/// otherwise closes the player with that code.
		/// </summary>
		public static void Quit() { PlayMode.QuitRequested = true; }
		public static void Quit(int exitCode) { PlayMode.QuitRequested = true; }
		/// <summary>
		/// Nothing is opened; the URL is only written to the log, where Unity would open it with
		/// the system's handler.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
		public static void ExternalCall(string functionName, params object[] args) => Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
		public static void ExternalEval(string script) => Debug.Log("Application.ExternalEval: " + script);
		/// <summary>
		/// Always false, while Unity returns true for any scene in the build.
		/// </summary>
		public static bool CanStreamedLevelBeLoaded(string levelName) => false;
	}
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
}
