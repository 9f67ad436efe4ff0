using System;
using UnityEngine;

namespace App
{
	internal static partial class AssetLoader
	{
		// A web texture by URL, cached: returned at once and filled in (compressed, not kept readable) when the download ends.
		internal static Texture2D LoadWebTexture(string url, bool readable, bool makeMipmaps)
		{
			UnityEngine.Object cached;
			// A texture already cached under the url is returned as it is, whatever readable and
			// makeMipmaps ask for.
			if (objectCache.TryGetValue(url, out cached) && cached is Texture2D)
			{
				return (Texture2D)cached;
			}
			Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, makeMipmaps);
			// The 2x2 texture is cached before its download starts. A second call for the same url
			// then gets this same object instead of starting a second download.
			objectCache[url] = texture;
			StartRoutine(DownloadTextureRoutine(url, texture));
			return texture;
		}

		// Downloads a web texture and hands it over.
		internal static void FetchWebTexture(string url, Action<Texture2D> onLoaded, bool readable, bool useCache, bool makeMipmaps)
		{
			Texture2DFromURLCache(url, onLoaded, readable, useCache, makeMipmaps);
		}

		// Downloads a text file and hands it over.
		internal static void DownloadText(string url, Action<string> onDownloaded)
		{
			StartRoutine(DownloadTextRoutine(url, onDownloaded));
		}

	}
}
