// Part of the Unity engine stand-in: no XR device is present.
namespace UnityEngine.XR {
	public static class XRSettings {
		public static bool enabled;
		public static bool isDeviceActive { get { return false; } }
	}
}
