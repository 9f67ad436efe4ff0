/*
 * Shared download machinery of the asset loader. Every routine runs on one executor that is built
 * on first use. Each bundle download registers in activeDownloads and sets currentDownload and
 * isDownloading, so progress, counts and the timeout can see it. A bundle routine retries, takes
 * the first asset of the requested type, can make a texture readable, and can cache the asset and
 * its bundle under the objectCache lock before calling onLoaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace App
{
	internal static partial class AssetLoader
	{
		private const float DownloadTimeout = 30f;

		internal static Coroutine StartRoutine(IEnumerator routine)
		{
			// The executor is built on the first call and reused by every later routine.
			if (coroutineExecutor == null)
			{
				coroutineExecutor = CoRoutineExecutorBaseInternal.Build("AssetLoader");
			}
			return coroutineExecutor.RunRoutine(routine);
		}

		// Called when a download has made no progress for DownloadTimeout seconds: stops waiting for it.
		private static void OnResetTimeout()
		{
			// Only the shared flags are cleared here; the BundleLoader itself is not touched, so
			// its routine can still finish later.
			Debug.LogWarning("Download timed out; " + ActiveDownloadCount + " download(s) still pending.");
			isThrottled = false;
			currentDownload = null;
			isDownloading = false;
		}

		// Loads a resource shipped with the client (a Resources path).
		internal static T Load<T>(string path) where T : UnityEngine.Object
		{
			T asset = Resources.Load<T>(path);
			// Resources.Load gives null for a missing path or a wrong type; the error is logged
			// and null is still returned.
			if (asset == null)
			{
				Debug.LogError("Unable to load resource " + path);
			}
			return asset;
		}

		// Downloads a web texture (from the cache when it has it) and hands it to onLoaded.
		internal static void Texture2DFromURLCache(string url, Action<Texture2D> onLoaded, bool readable, bool useCache, bool makeMipmaps)
		{
			StartRoutine(WebTextureRoutine(url, onLoaded, readable, useCache, makeMipmaps));
		}

		internal static Texture2D MakeReadable(Texture2D texture, bool makeMipmaps)
		{
			// The copy is always RGBA32, whatever the source format; with makeMipmaps, Apply also
			// builds the mip levels.
			Texture2D copy = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, makeMipmaps);
			copy.SetPixels(texture.GetPixels());
			copy.Apply(makeMipmaps);
			return copy;
		}

		private static IEnumerator<object> LoadBundleRoutine<T>(string url, Action<T> onLoaded, bool makeReadable, int retries, Action<string> onError, bool cacheResult) where T : UnityEngine.Object
		{
			BundleLoader web = null;
			// There is always at least one attempt: retries of 0 or less still downloads once, and
			// retries 3 tries up to three times, stopping at the first success.
			for (int attempt = 0; attempt < Mathf.Max(1, retries); attempt++)
			{
				web = new BundleLoader(url, 0, BundleLoader.LoadSource.AssetBundle, false);
				activeDownloads[url] = web;
				currentDownload = web;
				isDownloading = true;
				// This is the deadline that the timeout compares against; it is set back to -1
				// once the attempts end.
				resetTimeout = Time.time + DownloadTimeout;
				yield return web.Wait;
				activeDownloads.Remove(url);
				if (web.Succeeded)
				{
					break;
				}
			}
			resetTimeout = -1f;
			// This stays true while other urls are still in activeDownloads.
			isDownloading = activeDownloads.Count > 0;
			// This is counted whether or not the download succeeded.
			completedDownloads++;

			AssetBundle bundle = web.Succeeded ? web.LoadedBundle : null;
			T asset = null;
			if (bundle != null)
			{
				T[] assets = bundle.LoadAllAssets<T>();
				// Only the first asset of type T in the bundle is used; a bundle with none counts
				// as a failure.
				asset = assets.Length > 0 ? assets[0] : null;
			}
			if (asset == null)
			{
				Debug.LogError("Unable to load " + typeof(T).Name + " from " + url + (string.IsNullOrEmpty(web.ErrorMessage) ? "" : " - " + web.ErrorMessage));
				if (onError != null)
				{
					// onError receives the url, not the error text.
					onError(url);
				}
				yield break;
			}
			if (makeReadable && asset is Texture2D)
			{
				// The readable copy has no mipmaps.
				asset = MakeReadable(asset as Texture2D, false) as T;
			}
			if (cacheResult)
			{
				IDictionary<string, UnityEngine.Object> cache;
				// This is the same lock that KeepDependencyBundle and ClearAvatarCache take around
				// both dictionaries.
				Monitor.Enter(cache = objectCache);
				try
				{
					objectCache[url] = asset;
					bundleCache[url] = bundle;
				}
				finally
				{
					Monitor.Exit(cache);
				}
			}
			pendingUrls.Remove(url);
			onLoaded(asset);
		}

		// After a region has loaded: resets the download state and drops unused assets.
		internal static void ResetAfterRegionLoad()
		{
			StartRoutine(ResetDownloadRoutine());
			Resources.UnloadUnusedAssets();
		}

		internal static string GetStatusText()
		{
			return ProgressText;
		}

		internal static float GetProgress()
		{
			// With nothing downloading, progress reads as complete (1).
			return ActiveDownloadCount > 0 ? AverageProgress : 1f;
		}

		internal static int GetDownloadCount()
		{
			return ActiveDownloadCount;
		}
	}
}
