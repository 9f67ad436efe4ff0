using System;
using System.IO;
using UnityEngine;

namespace App
{
	internal static partial class AssetLoader
	{
		// A web texture given at once: it is empty until its download fills it.
		internal static Texture2D Texture2DFromUrl(string url, bool readable, bool makeMipmaps) => LoadWebTexture(url, readable, makeMipmaps);

		// A texture made from image file bytes (PNG or JPG); null when there are none.
		internal static Texture2D CreateTexture(byte[] data, bool readable, bool makeMipmaps)
		{
			// Null or empty data gives null, not an empty texture.
			if (data == null || data.Length == 0)
			{
				return null;
			}
			Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, makeMipmaps);
			// LoadImage resizes the 2x2 texture to the image. When readable is false, it also
			// drops the CPU copy of the pixels.
			texture.LoadImage(data, !readable);
			return texture;
		}

		/// <summary>
		/// Each of these names returns the same cached web texture as Texture2DFromUrl.
		/// </summary>
		internal static Texture2D DownloadTexture(string url, bool readable, bool makeMipmaps) => Texture2DFromUrl(url, readable, makeMipmaps);
		internal static Texture2D GetImage(string url, bool readable, bool makeMipmaps) => Texture2DFromUrl(url, readable, makeMipmaps);
		internal static Texture2D GetTexture(string url, bool readable, bool makeMipmaps) => Texture2DFromUrl(url, readable, makeMipmaps);
		internal static Texture2D LoadAsset(string url, bool readable, bool makeMipmaps) => Texture2DFromUrl(url, readable, makeMipmaps);
		internal static Texture2D LoadCachedTexture(string url, bool readable, bool makeMipmaps) => Texture2DFromUrl(url, readable, makeMipmaps);
		internal static Texture2D LoadTexture(string url, bool readable, bool makeMipmaps) => Texture2DFromUrl(url, readable, makeMipmaps);
		internal static Texture2D LoadTexture2DFromURL(string url, bool readable, bool makeMipmaps) => Texture2DFromUrl(url, readable, makeMipmaps);

		/// <summary>
		/// Each call makes its own texture and download in the given format. objectCache is not
		/// consulted.
		/// </summary>
		internal static Texture2D LoadTexture(string url, TextureFormat format, bool readable, bool makeMipmaps)
		{
			Texture2D texture = new Texture2D(2, 2, format, makeMipmaps);
			StartRoutine(DownloadTextureRoutine(url, texture));
			return texture;
		}

		// A texture shipped with the client (a Resources path).
		internal static Texture2D Texture2DFromResources(string path) => Load<Texture2D>(path);
		/// <summary>
		/// Each of these names gives the same result as Load&lt;Texture2D&gt;: null, with an error
		/// logged, when the path has no texture.
		/// </summary>
		internal static Texture2D GetTexture(string path) => Load<Texture2D>(path);
		internal static Texture2D LoadResourceTexture(string path) => Load<Texture2D>(path);
		internal static Texture2D LoadTexture(string path) => Load<Texture2D>(path);
		internal static Texture2D LoadTexture2D(string path) => Load<Texture2D>(path);
		internal static Texture2D LoadTextureResource(string path) => Load<Texture2D>(path);

		// A prefab shipped with the client, or one already downloaded.
		internal static GameObject LoadResourcePrefab(string path) => Load<GameObject>(path);
		internal static GameObject LoadResource(string path) => Load<GameObject>(path);
		/// <summary>
		/// Downloaded prefabs are checked first, so a url in objectCache wins over a Resources path
		/// of the same name.
		/// </summary>
		internal static GameObject LoadGameObject(string path) => TryLoadPrefab(path) ? objectCache[path] as GameObject : Load<GameObject>(path);

		// A web texture handed to onLoaded once downloaded (from the cache when it has it).
		internal static void DownloadTexture(string url, Action<Texture2D> onLoaded, bool readable, bool useCache, bool makeMipmaps) => Texture2DFromURLCache(url, onLoaded, readable, useCache, makeMipmaps);
		/// <summary>
		/// Each of these names starts the same download as Texture2DFromURLCache.
		/// </summary>
		internal static void DownLoadTextureAsync(string url, Action<Texture2D> onLoaded, bool readable, bool useCache, bool makeMipmaps) => Texture2DFromURLCache(url, onLoaded, readable, useCache, makeMipmaps);
		internal static void FetchTextureFromServer(string url, Action<Texture2D> onLoaded, bool readable, bool useCache, bool makeMipmaps) => Texture2DFromURLCache(url, onLoaded, readable, useCache, makeMipmaps);
		internal static void GetTexture(string url, Action<Texture2D> onLoaded, bool readable, bool useCache, bool makeMipmaps) => Texture2DFromURLCache(url, onLoaded, readable, useCache, makeMipmaps);
		internal static void GetTextureFromUrl(string url, Action<Texture2D> onLoaded, bool readable, bool useCache, bool makeMipmaps) => Texture2DFromURLCache(url, onLoaded, readable, useCache, makeMipmaps);
		internal static void LoadTexture(string url, Action<Texture2D> onLoaded, bool readable, bool useCache, bool makeMipmaps) => Texture2DFromURLCache(url, onLoaded, readable, useCache, makeMipmaps);
		internal static void TryLoadCachedTexture(string url, Action<Texture2D> onLoaded, bool readable, bool useCache, bool makeMipmaps) => Texture2DFromURLCache(url, onLoaded, readable, useCache, makeMipmaps);
		/// <summary>
		/// Defaults: not readable, cached, no mipmaps.
		/// </summary>
		internal static void LoadTexture(string url, Action<Texture2D> onLoaded) => Texture2DFromURLCache(url, onLoaded, false, true, false);

		// A downloaded asset of type T handed to onLoaded (from the cache when it has it).
		internal static void DownloadAsset<T>(string url, Action<T> onLoaded, int retries, Action<string> onError) where T : UnityEngine.Object
		{
			StartRoutine(AssetRoutine(url, onLoaded, false, retries, onError));
		}

		/// <summary>
		/// Other names for DownloadAsset.
		/// </summary>
		internal static void LoadAsset<T>(string url, Action<T> onLoaded, int retries, Action<string> onError) where T : UnityEngine.Object => DownloadAsset(url, onLoaded, retries, onError);
		internal static void GetGameAssetOfType<T>(string url, Action<T> onLoaded, int retries, Action<string> onError) where T : UnityEngine.Object => DownloadAsset(url, onLoaded, retries, onError);
		internal static void LoadGameObject(string url, Action<GameObject> onLoaded, int retries, Action<string> onError) => DownloadAsset(url, onLoaded, retries, onError);

		// Downloads a prefab and hands a new instance of it to onCreated.
		internal static void InstantiateGameObject<T>(string url, Action<T> onCreated, int retries, Action<string> onError) where T : UnityEngine.Object
		{
			// onCreated gets a new copy on each call. The downloaded prefab itself is never handed
			// out.
			DownloadAsset<T>(url, prefab => onCreated(UnityEngine.Object.Instantiate(prefab)), retries, onError);
		}

		// Images kept on disk (the disk cache, or a file written by the client).
		internal static Texture2D LoadImageFromFile(string path, bool readable, bool makeMipmaps)
		{
			// A missing file logs a warning and gives null. An empty file also gives null, through
			// CreateTexture.
			if (!File.Exists(path))
			{
				Debug.LogWarning("No image file at " + path);
				return null;
			}
			return CreateTexture(File.ReadAllBytes(path), readable, makeMipmaps);
		}

		internal static Texture2D Texture2DFromDiskCache(string fileName, bool readable, bool makeMipmaps)
		{
			// fileName is taken relative to the cache folder. If fileName is an absolute path,
			// Path.Combine returns it unchanged.
			return LoadImageFromFile(Path.Combine(GetCacheLocation(), fileName), readable, makeMipmaps);
		}

		// The folder of the download cache (chosen in the settings; kept in PlayerPrefs).
		internal static string GetCacheLocation()
		{
			// Falls back to Application.temporaryCachePath until SetCacheLocation stores another
			// folder.
			return PlayerPrefs.GetString("CacheLocation", Application.temporaryCachePath);
		}

		internal static bool SetCacheLocation(string path)
		{
			// A folder that does not exist, or is already the cache location, is refused with
			// false and nothing changes. Files in the old folder stay where they are.
			if (!Directory.Exists(path) || path == GetCacheLocation())
			{
				return false;
			}
			PlayerPrefs.SetString("CacheLocation", path);
			// Written to disk at once, so the choice survives the app being killed.
			PlayerPrefs.Save();
			return true;
		}

		// Forgets the downloaded assets (clothes, textures, bundles), so that the avatar loads afresh.
		internal static void ClearAvatarCache()
		{
			// This holds the same lock the download routine takes while it writes both caches, so
			// that routine cannot write them halfway through the clear.
			lock (objectCache)
			{
				// Only the bundles of downloaded assets (clothes, textures); the scene's level and dependency bundles stay loaded.
				foreach (string url in bundleCache.Keys)
				{
					AssetBundle bundle;
					if (objectCache.ContainsKey(url) && bundleCache.TryGetValue(url, out bundle) && bundle != null)
					{
						// Unload(false) frees the bundle but keeps the assets already loaded from
						// it, so objects in the scene keep their meshes and textures.
						bundle.Unload(false);
					}
				}
				// Both maps are emptied in full, level and dependency bundles included, though
				// those bundles stay loaded.
				objectCache.Clear();
				bundleCache.Clear();
			}
		}

		// Logs the downloads still running.
		internal static void ActiveLog()
		{
			// Logs nothing when no download is running.
			if (ActiveDownloadCount > 0)
			{
				Debug.Log("Active downloads (" + ActiveDownloadCount + "): " + string.Join(", ", DownloadStatusLines));
			}
		}
	}
}
