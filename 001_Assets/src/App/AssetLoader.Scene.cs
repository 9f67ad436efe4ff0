using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace App
{
	internal static partial class AssetLoader
	{
		// Keeps a downloaded dependency bundle, so that the assets of the scene can use it.
		internal static void KeepDependencyBundle(BundleLoader loader, string url)
		{
			// This uses the same lock on objectCache as the download routine and ClearAvatarCache.
			IDictionary<string, UnityEngine.Object> cache;
			Monitor.Enter(cache = objectCache);
			try
			{
				// A failed download keeps nothing.
				if (loader.Succeeded)
					bundleCache[url] = loader.LoadedBundle;
			}
			finally
			{
				Monitor.Exit(cache);
			}
		}

		// Downloads a level bundle and loads its scene (additive for secondary levels). Yield it to wait.
		internal static Coroutine LoadLevel(string url, bool additive)
		{
			return StartRoutine(LevelRoutine(url, additive));
		}

		/// <summary>
		/// Only the first scene in the bundle is loaded. On failure the routine logs and ends
		/// without loading anything.
		/// </summary>
		private static IEnumerator LevelRoutine(string url, bool additive)
		{
			BundleLoader web = new BundleLoader(url, 0, BundleLoader.LoadSource.AssetBundle, false);
			activeDownloads[url] = web;
			currentDownload = web;
			isDownloading = true;
			yield return web.Wait;
			activeDownloads.Remove(url);
			currentDownload = null;
			isDownloading = activeDownloads.Count > 0;
			AssetBundle bundle = web.Succeeded ? web.LoadedBundle : null;
			// A bundle with no scene paths is not a level bundle and counts as a failure.
			if (bundle == null || bundle.GetAllScenePaths().Length == 0)
			{
				Debug.LogError("Unable to load level " + url + (string.IsNullOrEmpty(web.ErrorMessage) ? "" : " - " + web.ErrorMessage));
				yield break;
			}
			bundleCache[url] = bundle;
			// The operation is held in currentOperation while the load runs and is set back to
			// null once it is done.
			currentOperation = SceneManager.LoadSceneAsync(bundle.GetAllScenePaths()[0], additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
			yield return currentOperation;
			currentOperation = null;
		}

		// A scene object: a placeholder at its place that swaps in the model once it has downloaded.
		internal static GameObject PlaceSceneObject(string url, Vector3 position, Quaternion rotation, int version)
		{
			// The placeholder is named after its url.
			GameObject placeholder = new GameObject(url);
			placeholder.transform.position = position;
			placeholder.transform.rotation = rotation;
			RemoteLoadingPrefabBaseInternal remote = placeholder.AddComponent<RemoteLoadingPrefabBaseInternal>();
			remote.ResourcePath = url;
			remote.Version = version;
			// The swap comes in the placeholder's Update, once the caller has subscribed to OnSwapCompleted.
			if (!TryLoadPrefab(url))
				LoadPrefab(url, version);
			return placeholder;
		}

		internal static bool TryLoadPrefab(string url)
		{
			// True only for a GameObject: a texture cached under the same url does not count.
			return objectCache.ContainsKey(url) && objectCache[url] is GameObject;
		}

		// Starts downloading a prefab into the cache (once).
		internal static void LoadPrefab(string url, int version)
		{
			// Nothing new starts while the url is still in pendingUrls.
			if (pendingUrls.Contains(url))
			{
				return;
			}
			StartRoutine(AssetRoutine<GameObject>(url, prefab => { }, false));
		}

		internal static GameObject LoadPrefab(string url, Vector3 position, Quaternion rotation)
		{
			// Call this only once TryLoadPrefab(url) is true. Before that the cache has no prefab
			// to instantiate.
			return UnityEngine.Object.Instantiate(objectCache[url] as GameObject, position, rotation);
		}
	}

	internal static class AssetLoader2
	{
		// A download of a dependency bundle.
		internal static BundleLoader CreateBundleLoader(string url, bool isCdn, int version, BundleLoader.LoadSource mode)
		{
			return DownloadRequestFactory.Create(url, isCdn, version, mode);
		}

		// Empties the download cache folder.
		internal static void ClearCache()
		{
			// Deletes every file first, then the subfolders. The cache folder itself is kept.
			DirectoryInfo cache = new DirectoryInfo(AssetLoader.GetCacheLocation());
			if (!cache.Exists)
			{
				return;
			}
			foreach (FileInfo file in cache.GetFiles("*", SearchOption.AllDirectories))
			{
				file.Delete();
			}
			foreach (DirectoryInfo dir in cache.GetDirectories())
			{
				dir.Delete(true);
			}
		}

		// The size of the download cache folder, for the settings window ("12.3 MB").
		internal static string GetCacheSize()
		{
			DirectoryInfo cache = new DirectoryInfo(AssetLoader.GetCacheLocation());
			// Counts every file, subfolders included, and a missing folder counts as 0. For
			// example, 12,897,485 bytes / 1,048,576 gives "12.3 MB".
			long bytes = cache.Exists ? cache.GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) : 0;
			return (bytes / (1024f * 1024f)).ToString("0.0") + " MB";
		}

		// Starts a plain download (music streams).
		internal static WWW GetWWW(string url)
		{
			// The url is normalised the same way as bundle downloads.
			return new WWW(BundleLoader.NormaliseUrl(url));
		}
	}
}
