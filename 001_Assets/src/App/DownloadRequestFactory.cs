namespace App
{
	internal static class DownloadRequestFactory
	{
		// A download of url; CDN files are versioned, so that a cached copy can be used.
		internal static BundleLoader Create(string url, bool isCdn, int version, BundleLoader.LoadSource mode)
		{
			return new BundleLoader(url, isCdn ? version : 0, mode, false);
		}
	}

	internal static class RenderFeatures
	{
		internal static bool UsesLinearLighting()
		{
			return UnityEngine.QualitySettings.activeColorSpace == UnityEngine.ColorSpace.Linear;
		}
	}
}
