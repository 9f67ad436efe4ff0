/*
 * Loads textures, text and typed assets from URLs through coroutines, and caches the results by
 * URL in objectCache. On platforms with the reduced-performance preset, that cache holds weak
 * references. Before checking the cache, a caller polls pendingUrls until no other load of the
 * same URL is in flight, so that later callers can reuse the cached result. Each in-flight
 * BundleLoader is recorded in activeDownloads, which feeds the progress properties. The static
 * constructor starts a per-frame routine that zeroes the throttle counter and fires the reset
 * timeout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Profiling;

namespace App
{
	internal static partial class AssetLoader
	{
		/// <summary>
		/// Cache of bundles keyed by string; under the reduced-performance preset it is the same
		/// object as weakBundleCache.
		/// </summary>
		private static readonly IDictionary<string, AssetBundle> bundleCache;

		/// <summary>
		/// URL-keyed cache of loaded textures and assets; WebTextureRoutine and AssetRoutine read
		/// and write it inside a Monitor lock taken on the cache object itself.
		/// </summary>
		private static readonly IDictionary<string, UnityEngine.Object> objectCache;

		/// <summary>
		/// URLs with a load in flight; routines poll this set and wait until their URL leaves it,
		/// and each success or failure path removes the URL again.
		/// </summary>
		private static readonly HashSet<string> pendingUrls;

		private static readonly List<string> loadQueue;

		/// <summary>
		/// Fixed once by the static constructor and decides which dictionary type backs both
		/// caches.
		/// </summary>
		private static readonly bool useWeakCaches;

		private static readonly WeakDictionary<string, UnityEngine.AssetBundle> weakBundleCache;

		private static readonly WeakDictionary<string, UnityEngine.Object> weakObjectCache;

		private const string OptimizedBundleExtension = ".optibundle";

		public static bool isDownloading;

		public static string statusText;

		public static int completedDownloads;

		public static float downloadProgress;

		public static AsyncOperation currentOperation;

		public static BundleLoader currentDownload;

		public static bool isThrottled;

		/// <summary>
		/// AssetRoutine compares loadsThisFrame against the literal 5, which has the same value.
		/// </summary>
		public const int ThrottleThreshold = 5;

		/// <summary>
		/// Counts cached assets handed out by AssetRoutine; AutoResetTimeout sets it back to zero
		/// every frame.
		/// </summary>
		public static int loadsThisFrame;

		private static CoRoutineExecutorBaseInternal coroutineExecutor;

		/// <summary>
		/// Any value of zero or below means disarmed; once Time.time passes a positive value,
		/// AutoResetTimeout calls OnResetTimeout once and then sets it back to -1.
		/// </summary>
		private static float resetTimeout;

		private static float nextTimeout;

		/// <summary>
		/// Loader per URL while a download is waiting; entries are added before the wait and
		/// removed right after it.
		/// </summary>
		private static readonly Dictionary<string, BundleLoader> activeDownloads;

		public static int ActiveDownloadCount
		{
			get
			{
				return activeDownloads.Count;
			}
		}

		/// <summary>
		/// Mean Progress over active downloads, e.g. loaders at 0.2 and 0.6 give 0.4; with none
		/// active it returns 0 instead of dividing by zero.
		/// </summary>
		internal static float AverageProgress
		{
			get
			{
				float num = 0f;
				using (Dictionary<string, BundleLoader>.Enumerator enumerator = activeDownloads.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, BundleLoader> current = enumerator.Current;
						num += current.Value.Progress;
					}
				}
				if (activeDownloads.Count > 0)
				{
					return num / (float)activeDownloads.Count;
				}
				return num;
			}
		}

		/// <summary>
		/// Floors the percentage, so an average of 0.456 shows as "Downloading Scene... 45%".
		/// </summary>
		internal static string ProgressText
		{
			get
			{
				if (ActiveDownloadCount > 0)
				{
					return "Downloading Scene... " + Mathf.FloorToInt(AverageProgress * 100f) + "%";
				}
				return "Preparing...";
			}
		}

		/// <summary>
		/// One line per active download, in dictionary order, e.g. a key ending in "level1.unity3d"
		/// at 0.5 progress gives "level1: 50%".
		/// </summary>
		internal static string[] DownloadStatusLines
		{
			get
			{
				List<string> list = new List<string>();
				using (Dictionary<string, BundleLoader>.Enumerator enumerator = activeDownloads.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, BundleLoader> current = enumerator.Current;
						list.Add(Path.GetFileNameWithoutExtension(current.Key) + ": " + Mathf.FloorToInt(current.Value.Progress * 100f) + "%");
					}
				}
				return list.ToArray();
			}
		}

		/// <summary>
		/// Runs on first use of the class; the per-frame routine is started before the caches are
		/// assigned.
		/// </summary>
		static AssetLoader()
		{
			pendingUrls = new HashSet<string>();
			loadQueue = new List<string>();
			completedDownloads = 0;
			isThrottled = false;
			loadsThisFrame = 0;
			resetTimeout = -1f;
			nextTimeout = -1f;
			activeDownloads = new Dictionary<string, BundleLoader>();
			UnityEngine.Coroutine coroutine = StartRoutine(AutoResetTimeout());
			if (PlatformChecks.UsesReducedPerformancePreset())
			{
				useWeakCaches = true;
				bundleCache = (weakBundleCache = new WeakDictionary<string, AssetBundle>());
				objectCache = (weakObjectCache = new WeakDictionary<string, UnityEngine.Object>());
			}
			else
			{
				useWeakCaches = false;
				bundleCache = new Dictionary<string, AssetBundle>();
				objectCache = new Dictionary<string, UnityEngine.Object>();
			}
		}

		/// <summary>
		/// Yields one frame per pass and stops once the application is no longer playing.
		/// </summary>
		private static IEnumerator<object> AutoResetTimeout()
		{
			while (Application.isPlaying)
			{
				if (resetTimeout < Time.time && resetTimeout > 0f)
				{
					resetTimeout = -1f;
					OnResetTimeout();
				}
				loadsThisFrame = 0;
				yield return null;
			}
		}

		private static IEnumerator<object> EmptyRoutine()
		{
			yield break;
		}

		/// <summary>
		/// Puts the public download status fields back to their idle values; it ends without
		/// waiting a frame.
		/// </summary>
		public static IEnumerator<object> ResetDownloadRoutine()
		{
			currentDownload = null;
			isDownloading = false;
			downloadProgress = 0f;
			statusText = "Downloading data";
			completedDownloads = 0;
			currentOperation = null;
			currentOperation = null;
			isDownloading = false;
			yield break;
		}

		/// <summary>
		/// Works in two passes over the same materials, so the enumerable must yield them both
		/// times. It starts only after world loading has finished. The first pass handles materials
		/// set to DoNothing or DoNothingAndCache: it saves their $outputsize, rebuilds them at
		/// (7,7), and waits for each one to finish. The second pass restores the saved size and
		/// rebuilds again.
		/// </summary>
		public static IEnumerator<object> RebuildProceduralMaterials(IEnumerable<ProceduralMaterial> materials)
		{
			while (WorldManager.LoadingInProgress)
			{
				yield return null;
			}
			Dictionary<ProceduralMaterial, Vector4> memory = new Dictionary<ProceduralMaterial, Vector4>();
			using (IEnumerator<ProceduralMaterial> enumerator = materials.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ProceduralMaterial current = enumerator.Current;
					if (current.loadingBehavior == ProceduralLoadingBehavior.DoNothing || current.loadingBehavior == ProceduralLoadingBehavior.DoNothingAndCache)
					{
						bool flag = current.HasProceduralProperty("$outputsize");
						if (flag)
						{
							memory[current] = current.GetProceduralVector("$outputsize");
							current.SetProceduralVector("$outputsize", new Vector4(7f, 7f, 0f, 0f));
						}
						// Materials without $outputsize are still rebuilt here, but they are not
						// in memory, so the second pass skips them.
						current.RebuildTextures();
						yield return null;
						while (current.isProcessing)
						{
							yield return null;
						}
					}
				}
			}
			using (IEnumerator<ProceduralMaterial> enumerator = materials.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ProceduralMaterial current = enumerator.Current;
					if ((current.loadingBehavior == ProceduralLoadingBehavior.DoNothing || current.loadingBehavior == ProceduralLoadingBehavior.DoNothingAndCache) && memory.ContainsKey(current))
					{
						Vector4 vector = memory[current];
						Vector4 vector2 = vector;
						// A saved size is raised to 11 only when both x and y are 6 or less, so
						// (5,9) stays as it is and (6,6) becomes (11,11). The logged width squares
						// x and takes the closest power of two: 11 gives 121, which gives 128.
						if (vector2.x <= 6f && vector2.y <= 6f)
						{
							vector2.x = 11f;
							vector2.y = 11f;
						}
						Debug.Log(string.Concat(new object[]
						{
							"Rebuilding ",
							current.name,
							" at ",
							Mathf.ClosestPowerOfTwo(Mathf.RoundToInt(Mathf.Pow(vector2.x, 2f))),
							"x",
							Mathf.ClosestPowerOfTwo(Mathf.RoundToInt(Mathf.Pow(vector2.y, 2f))),
							"px"
						}));
						current.SetProceduralVector("$outputsize", vector2);
						current.RebuildTextures();
						// Waits at least one frame and then keeps waiting until isProcessing
						// clears.
						yield return null;
						while (current.isProcessing)
						{
							yield return null;
						}
						// Source data is released only after the final rebuild; the first pass
						// never calls this.
						current.FreezeAndReleaseSourceData();
					}
				}
			}
		}

		/// <summary>
		/// Passes 1 to the factory for URLs containing the CDN host text and 0 otherwise. Only the
		/// first loader for a given URL is recorded in activeDownloads.
		/// </summary>
		public static IEnumerator<object> DownloadTextureRoutine(string url, Texture2D texture)
		{
			bool isCdn = url.Contains("cdn.assets.example");
			int num;
			if (isCdn)
			{
				num = 1;
			}
			else
			{
				num = 0;
			}
			BundleLoader web = DownloadRequestFactory.Create(url, isCdn, num, BundleLoader.LoadSource.Data);
			Dictionary<string, BundleLoader> dictionary;
			Monitor.Enter(dictionary = activeDownloads);
			try
			{
				if (!activeDownloads.ContainsKey(url))
				{
					activeDownloads.Add(url, web);
				}
			}
			finally
			{
				Monitor.Exit(dictionary);
			}
			yield return web.Wait;
			Dictionary<string, BundleLoader> dictionary2;
			Monitor.Enter(dictionary2 = activeDownloads);
			try
			{
				if (activeDownloads.ContainsKey(url))
				{
					activeDownloads.Remove(url);
				}
			}
			finally
			{
				Monitor.Exit(dictionary2);
			}
			// On success, the image is decoded into the caller's texture, compressed at high
			// quality, and then applied with mipmap update and made no longer readable, with one
			// frame between each step.
			if (web.Succeeded)
			{
				web.LoadImageInto(texture);
				yield return null;
				texture.Compress(true);
				yield return null;
				texture.Apply(true, true);
				yield return null;
			}
			else
			{
				Debug.LogError("Got error downloading file; " + web.ErrorMessage + ", url = " + url);
			}
			// Runs on both success and failure, which releases any routine waiting on this URL;
			// this routine never adds the URL itself.
			HashSet<string> hashSet;
			Monitor.Enter(hashSet = pendingUrls);
			try
			{
				if (pendingUrls.Contains(url))
				{
					pendingUrls.Remove(url);
				}
			}
			finally
			{
				Monitor.Exit(hashSet);
			}
		}

		/// <summary>
		/// Not recorded in activeDownloads or pendingUrls; the callback runs only on success.
		/// </summary>
		public static IEnumerator<object> DownloadTextRoutine(string url, Action<string> onDownloaded)
		{
			BundleLoader done = DownloadRequestFactory.Create(url, false, 0, BundleLoader.LoadSource.Data);
			yield return done.Wait;
			if (done.Succeeded)
			{
				onDownloaded(done.Text);
			}
			else
			{
				Debug.LogError("Got error downloading file; " + done.ErrorMessage + " URL: " + url);
			}
		}

		public static IEnumerator<object> WebTextureRoutine(string url, Action<Texture2D> onTextureLoaded, bool readable, bool useCache, bool makeMipmaps)
		{
			bool fromWeb = false;
			Texture2D texture = null;
			// Polls every 0.1 s while another load of this URL is in flight, then checks the
			// cache.
			while (pendingUrls.Contains(url))
			{
				yield return new WaitForSeconds(0.1f);
			}
			IDictionary<string, UnityEngine.Object> cache;
			Monitor.Enter(cache = objectCache);
			try
			{
				if (objectCache.ContainsKey(url))
				{
					texture = objectCache[url] as Texture2D;
				}
			}
			finally
			{
				Monitor.Exit(cache);
			}
			if (texture == null)
			{
				fromWeb = true;
				HashSet<string> hashSet;
				Monitor.Enter(hashSet = pendingUrls);
				try
				{
					if (!pendingUrls.Contains(url))
					{
						pendingUrls.Add(url);
					}
				}
				finally
				{
					Monitor.Exit(hashSet);
				}
				// A readable request loads with the ReadableTexture source; otherwise the plain
				// Texture source is used.
				BundleLoader web = new BundleLoader(url, 0, readable ? BundleLoader.LoadSource.ReadableTexture : BundleLoader.LoadSource.Texture, false);
				Dictionary<string, BundleLoader> dictionary;
				Monitor.Enter(dictionary = activeDownloads);
				try
				{
					if (!activeDownloads.ContainsKey(url))
					{
						activeDownloads.Add(url, web);
					}
				}
				finally
				{
					Monitor.Exit(dictionary);
				}
				yield return web.Wait;
				Dictionary<string, BundleLoader> dictionary2;
				Monitor.Enter(dictionary2 = activeDownloads);
				try
				{
					if (activeDownloads.ContainsKey(url))
					{
						activeDownloads.Remove(url);
					}
				}
				finally
				{
					Monitor.Exit(dictionary2);
				}
				// On failure it clears the pending entry and ends without calling onTextureLoaded.
				if (!web.Succeeded)
				{
					Debug.LogError("Unable to load " + url + " as texture - " + web.ErrorMessage);
					HashSet<string> failedSet;
					Monitor.Enter(failedSet = pendingUrls);
					try
					{
						if (pendingUrls.Contains(url))
						{
							pendingUrls.Remove(url);
						}
					}
					finally
					{
						Monitor.Exit(failedSet);
					}
					yield break;
				}
				Profiler.BeginSample("WebTextureRoutine: Texture Ready");
				Texture2D result;
				// The non-short-circuit & still needs both flags to be true. Conversion to linear
				// happens only with linear lighting, caching requested and the feature not locked.
				if ((RenderFeatures.UsesLinearLighting() & useCache) && !PlatformChecks.IsFeatureLocked())
				{
					Texture2D source = web.Texture;
					Profiler.BeginSample("WebTextureRoutine: De-gamma'ing Texture");
					result = ShaderMaterials.ConvertToLinear(source, null, readable);
					Profiler.EndSample();
				}
				else
				{
					Profiler.BeginSample("WebTextureRoutine: Fetching");
					result = web.Texture;
					Profiler.EndSample();
				}
				// A null result is not cached, but it still clears the pending entry and reaches
				// the callback as null.
				if (result == null)
				{
					Debug.LogWarning("Warning - StrongWWW failed to download texture?");
				}
				else
				{
					IDictionary<string, UnityEngine.Object> resultCache;
					Monitor.Enter(resultCache = objectCache);
					try
					{
						objectCache[url] = (texture = result);
					}
					finally
					{
						Monitor.Exit(resultCache);
					}
				}
				Profiler.EndSample();
				HashSet<string> doneSet;
				Monitor.Enter(doneSet = pendingUrls);
				try
				{
					if (pendingUrls.Contains(url))
					{
						pendingUrls.Remove(url);
					}
				}
				finally
				{
					Monitor.Exit(doneSet);
				}
			}
			// Cache hits and fresh downloads both end here; every readable request passes through
			// MakeReadable, including one served from the cache.
			if (texture == null)
			{
				Debug.LogWarning("Warning - WWW downloaded Tex2D as null via " + (fromWeb ? "www" : "cache") + " from " + url);
			}
			else if (readable)
			{
				Debug.LogWarning("Requested as a readable texture " + url);
				texture = MakeReadable(texture, makeMipmaps);
			}
			onTextureLoaded(texture);
		}

		/// <summary>
		/// Waits 0.1 to 0.2 s between polls, using random jitter. A cache hit needs a non-null
		/// entry of type T. On a miss, the URL is registered and the work goes to
		/// LoadBundleRoutine, which receives onLoaded and also an error callback that clears the
		/// pending entry before forwarding to onError. This routine then ends without calling
		/// onLoaded itself.
		/// </summary>
		public static IEnumerator<object> AssetRoutine<T>(string url, Action<T> onLoaded, bool makeReadable, int retries = 1, Action<string> onError = null) where T : UnityEngine.Object
		{
			while (pendingUrls.Contains(url))
			{
				yield return new WaitForSeconds(0.1f + UnityEngine.Random.value * 0.1f);
			}
			T asset = default(T);
			bool found = false;
			IDictionary<string, UnityEngine.Object> cache;
			Monitor.Enter(cache = objectCache);
			try
			{
				if (objectCache.ContainsKey(url) && objectCache[url] != null && objectCache[url] is T)
				{
					asset = objectCache[url] as T;
					found = true;
				}
			}
			finally
			{
				Monitor.Exit(cache);
			}
			if (!found)
			{
				pendingUrls.Add(url);
				UnityEngine.Coroutine coroutine = StartRoutine(LoadBundleRoutine<T>(url, onLoaded, makeReadable, retries, delegate(string path)
				{
					HashSet<string> hashSet;
					Monitor.Enter(hashSet = pendingUrls);
					try
					{
						if (pendingUrls.Contains(url))
						{
							pendingUrls.Remove(url);
						}
					}
					finally
					{
						Monitor.Exit(hashSet);
					}
					if (onError != null)
					{
						onError(path);
					}
				}, true));
				yield break;
			}
			// Holds a cache hit back only while throttling is on, more than 5 hand-outs have
			// happened this frame, and the world is busy. For example, the sixth hit in a frame
			// sees 5 and proceeds, while a seventh waits until the counter is reset.
			while (isThrottled && loadsThisFrame > 5 && WorldManager.IsBusy())
			{
				yield return null;
			}
			loadsThisFrame++;
			onLoaded(asset);
		}
	}
}
