using System.IO;
using UnityEngine;

namespace App
{
	internal static partial class AppBootstrap
	{
		/// <summary>
		/// A resource path (a prefab or texture of an item) as the full URL to load it from; empty stays empty.
		/// </summary>
		internal static string ToFinalResourcePath(string path)
		{
			return string.IsNullOrEmpty(path) ? "" : GetAssetUrl(path);
		}

		/// <summary>
		/// A path that the web API gives relative to itself (e.g. a region's icon) as a full URL; absolute URLs are kept.
		/// </summary>
		internal static string MakeAbsoluteApiUri(string path)
		{
			return path.Contains("://") ? path : GetApiUrl(path.TrimStart('/'));
		}

		/// <summary>
		/// Where a downloaded file of an asset URL is kept on this machine.
		/// </summary>
		internal static string urlToFilename(string url)
		{
			string name = string.Join("_", GetAssetUrl(url).Split(Path.GetInvalidFileNameChars()));
			return Path.Combine(Application.temporaryCachePath, "WebCache", name);
		}
	}
}
