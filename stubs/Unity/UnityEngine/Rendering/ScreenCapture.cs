// Part of the Unity engine stand-in: screenshots; nothing is rendered, so the file holds a black image of the screen's size.
namespace UnityEngine {
	public static class ScreenCapture {
		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
		public static void CaptureScreenshot(string filename, int superSize) {
			int s = Mathf.Max(1, superSize), w = Mathf.Max(1, Screen.width * s), h = Mathf.Max(1, Screen.height * s);
			var px = new Color32[w * h];
			for (int i = 0; i < px.Length; i++) px[i] = new Color32(0, 0, 0, 255);
			System.IO.File.WriteAllBytes(filename, Texture2D.EncodePng(px, w, h));
		}
	}
}
