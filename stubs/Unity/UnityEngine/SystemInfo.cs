// Part of the Unity engine stand-in.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
		public static CopyTextureSupport copyTextureSupport => CopyTextureSupport.None;
		/// <summary>
		/// Returns the machine name here rather than the hardware-derived identifier Unity gives.
		/// </summary>
		public static string deviceUniqueIdentifier => Environment.MachineName;
		public static string deviceName => Environment.MachineName;
		public static string deviceModel => "PC";
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static int processorCount => Environment.ProcessorCount;
		public static int graphicsMemorySize => 0;
		public static string graphicsDeviceName => "Null Device";
		public static bool supportsImageEffects => false;
		public static bool supportsRenderTextures => false;
	}
}
