// Part of the Unity engine stand-in. Time advances by PlayMode.Step each frame, so runs are deterministic.
namespace UnityEngine
{
	public static class Time
	{
		internal static float m_time, m_deltaTime, m_unscaledTime, m_unscaledDeltaTime, m_fixedTime, m_realtime, m_sinceLevelLoad;
		internal static int m_frameCount;
		internal static bool m_inFixed;

		public static float time => m_inFixed ? m_fixedTime : m_time;
		public static float deltaTime => m_inFixed ? fixedDeltaTime : m_deltaTime;
		/// <summary>
		/// Unsmoothed here: this is the last deltaTime, whereas Unity averages over recent frames.
		/// </summary>
		public static float smoothDeltaTime => m_deltaTime;
		public static float unscaledTime => m_unscaledTime;
		public static float unscaledDeltaTime => m_unscaledDeltaTime;
		public static float fixedTime => m_fixedTime;
		/// <summary>
		/// Mirrors fixedTime, so timeScale does not separate them as it does in Unity.
		/// </summary>
		public static float fixedUnscaledTime => m_fixedTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup => m_realtime;
		public static float timeSinceLevelLoad => m_sinceLevelLoad;
		public static int frameCount => m_frameCount;
		public static int captureFramerate { get; set; }

		internal static void Advance(float step)
		{
			m_frameCount++;
			m_unscaledDeltaTime = step;
			m_unscaledTime += step;
			m_realtime += step;
			m_deltaTime = step * timeScale;
			m_time += m_deltaTime;
			m_sinceLevelLoad += m_deltaTime;
		}
		internal static void Reset()
		{
			m_time = m_deltaTime = m_unscaledTime = m_unscaledDeltaTime = m_fixedTime = m_realtime = m_sinceLevelLoad = 0f;
			m_frameCount = 0;
			m_inFixed = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
		// Stand-in: LoadScene restarts timeSinceLevelLoad.
		public static void StandInLevelLoaded() => m_sinceLevelLoad = 0f;
	}
}
