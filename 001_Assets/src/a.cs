/*
 * Downloads one URL through either legacy WWW or UnityWebRequest and exposes the result as an
 * asset bundle, text or texture. A constructor picks the transport and builds the first request.
 * LoadRoutine, run via LoadCoroutine, waits on that request, retries failures up to RetryCount
 * times with RetryDelay seconds between, and calls SetFinished on success. CreateCount and
 * ErrorCount are static, so all loaders share them.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace App {
	internal partial class BundleLoader {
		private const string EncryptedBlobExtension = ".encblob";
		private const string CacheExtension = ".spacecache";
		private const string ETagExtension = ".spaceetag";
		private static CoRoutineExecutorBaseInternal executor;
		protected WWW Www;
		protected AssetBundle Bundle;
		protected bool UsingWebRequest;
		protected UnityWebRequest WebRequest;
		private bool finished;
		public string ErrorMessage;
		protected string Url;
		public WWWForm Form;
		protected bool IsCached;
		protected int Version;
		private bool usingCacheVersion;
		protected byte[] Data;
		public LoadSource Mode;
		protected AssetBundleCreateRequest BundleCreateRequest;
		public AsyncOperation Operation;
		protected int RetryCount = 3;
		protected float RetryDelay = 5f;

		internal BundleLoader(string url) {
			RetryCount = 3;
			Url = NormaliseUrl(url);
			IsCached = true;
			Www = this.CreateWww(Url, 0, LoadSource.Www);
		}

		/// <summary>
		/// Form POST: IsCached is false, so a failed attempt is rebuilt with new WWW(Url, Form)
		/// instead of CreateWww. The URL is used as given, without NormaliseUrl.
		/// </summary>
		internal BundleLoader(string url, WWWForm form, int retryCount = 3) {
			RetryCount = retryCount;
			IsCached = false;
			Url = url;
			Form = form;
			Www = new WWW(Url, Form);
		}

		internal BundleLoader(string url, int version, LoadSource mode = LoadSource.Www,
			bool option = false) {
			RetryCount = 3;
			RetryDelay = 5f;
			Url = NormaliseUrl(url);
			IsCached = true;
			Version = version;
			Mode = mode;
			// UnityWebRequest is used only for non-Www modes when UseWww is false. Both texture
			// modes pass false for nonReadable, so the texture stays readable until the Texture
			// getter compresses it.
			if (mode != LoadSource.Www && !UseWww) {
				UsingWebRequest = true;
				if (mode == LoadSource.AssetBundle) {
					WebRequest = UnityWebRequest.GetAssetBundle(Url);
				} else if (mode == LoadSource.CompressedTexture) {
					WebRequest = UnityWebRequestTexture.GetTexture(Url, false);
				} else if (mode == LoadSource.Texture) {
					WebRequest = UnityWebRequestTexture.GetTexture(Url, false);
				} else {
					WebRequest = UnityWebRequest.Get(Url);
				}
			} else {
				Www = this.CreateWww(Url, version, mode);
			}
		}

		public static bool CacheEnabled = true;
		public static int CreateCount;
		public static int ErrorCount;

		public AssetBundle LoadedBundle {
			get {
				if (UsingCacheVersion) {
					return Bundle;
				} else if (UsingWebRequest) {
					return ((DownloadHandlerAssetBundle)WebRequest.downloadHandler).assetBundle;
				} else {
					UnityEngine.Debug.LogWarning("Warning: Loading uncached synchronous package from " + Url);
					return Www.assetBundle;
				}
			}
		}

		public string Text {
			get {
				return UsingWebRequest ? WebRequest.downloadHandler.text : Www.text;
			}
		}

		/// <summary>
		/// Compresses and uploads with Apply(true, true), which also discards the CPU copy. A
		/// UnityException from compression is ignored and the texture is returned unchanged.
		/// </summary>
		public Texture2D Texture {
			get {
				if (UsingWebRequest) {
					var texture = ((DownloadHandlerTexture)WebRequest.downloadHandler).texture;
					try {
						texture.Compress(true);
						texture.Apply(true, true);
					} catch (UnityException) {
					}

					return texture;
				}

				return Www.textureNonReadable;
			}
		}

		public Texture2D ReadableTexture {
			get {
				return Www.texture;
			}
		}

		internal void SetFinished(bool value) {
			finished = value;
		}

		private UnityWebRequest CreateWebRequest() {
			if (Mode == LoadSource.AssetBundle) {
				return UnityWebRequest.GetAssetBundle(Url);
			} else if (Mode == LoadSource.CompressedTexture || Mode == LoadSource.Texture) {
				return UnityWebRequestTexture.GetTexture(Url, false);
			}

			return UnityWebRequest.Get(Url);
		}

		/// <summary>
		/// On the web request path Www stays null, so only SetFinished completes it.
		/// </summary>
		internal bool IsDone {
			get {
				if (Www != null) {
					return Www.isDone || finished;
				} else {
					return finished;
				}
			}
		}

		public bool UsingCacheVersion {
			get {
				return usingCacheVersion;
			}
			private set {
				usingCacheVersion = value;
			}
		}

		private static bool UseWww {
			get {
				if (PlatformChecks.IsStandalonePlatform()) {
					return true;
				} else {
					return PlatformChecks.IsTargetPlatformSupported();
				}
			}
		}

		/// <summary>
		/// An existing WWW takes precedence. With no request of any kind, progress is 0.
		/// </summary>
		internal float Progress {
			get {
				if (Www != null) {
					return Www.progress;
				} else if (BundleCreateRequest != null) {
					return BundleCreateRequest.progress;
				} else if (UsingWebRequest) {
					return WebRequest.downloadProgress;
				} else {
					return 0f;
				}
			}
		}

		internal Coroutine LoadCoroutine {
			get {
				return RunRoutine(LoadRoutine);
			}
		}

		protected IEnumerator LoadRoutine {
			get {
				// Each pass is one attempt. With the defaults of 3 retries and a 5-second delay, a
				// failing web request is sent three times with two 5-second waits. The WWW path
				// instead waits after every failure, three waits in all, before the exhaustion
				// error is logged.
				for (var attempt = 0; attempt < RetryCount; attempt++) {
					if (UsingWebRequest) {
						yield return WebRequest.Send();
						if (WebRequest.isNetworkError) {
							Debug.Log("Unable to load " + Url + " due to: " + WebRequest.error);
							// Error text containing 404 ends the routine at once, without retrying
							// or setting finished.
							if (WebRequest.error.Contains("404")) {
								Debug.LogError("Error: " + WebRequest.error + " while accessing " + Url);
								yield break;
							}

							if (attempt + 1 < RetryCount) {
								yield return new WaitForSeconds(RetryDelay);
								// A UnityWebRequest can be sent only once, so the old one is
								// disposed and a fresh one built for the same Mode.
								WebRequest.Dispose();
								WebRequest = CreateWebRequest();
							}
						} else {
							SetFinished(true);
							yield break;
						}
					} else {
						if (Www == null) {
							CreateCount++;
							if (IsCached) {
								Www = CreateWww(Url, Version, Mode);
							} else if (Form != null) {
								Www = new WWW(Url, Form);
							} else {
								Www = new WWW(Url);
							}
						}

						yield return Www;
						yield return null;

						if (Www != null && string.IsNullOrEmpty(Www.error)) {
							if (!PlatformChecks.IsFeatureLocked()) {
								Bundle = Www.assetBundle;
								UsingCacheVersion = true;
							}

							SetFinished(true);
							yield break;
						}

						ErrorCount++;
						if (Www != null) {
							ErrorMessage = Www.error;
							if (Www.error.Contains("404")) {
								Debug.LogError("Error: " + Www.error + " while accessing " + Url);
								yield break;
							}

							Debug.LogWarning("Warning: " + Www.error + " while accessing " + Url);
							// A null Www makes the next attempt build a new request, which
							// CreateCount counts.
							Www = null;
						}

						yield return new WaitForSeconds(RetryDelay);
					}
				}

				Debug.LogError("Exhausted WWW retry on " + Url);
				yield return null;
			}
		}

		public enum LoadSource {
			Www = 0,
			AssetBundle = 1,
			Texture = 2,
			CompressedTexture = 3,
			Data = 4,
			ReadableTexture = 5
		}
	}
}
