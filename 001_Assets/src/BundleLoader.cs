using System;
using System.Collections;
using UnityEngine;

namespace App {
	// A BundleLoader can be yielded: the coroutine waits until the download (with its retries) has ended.
	internal partial class BundleLoader : CustomYieldInstruction {
		private Coroutine waitRoutine;
		private bool loadEnded;

		// Normalises a download URL: forward slashes, no spaces.
		internal static string NormaliseUrl(string url) {
			// Only spaces are escaped. Example: " a\b c.png " becomes "a/b%20c.png".
			return url.Trim().Replace('\\', '/').Replace(" ", "%20");
		}

		// Starts the download of a cacheable URL.
		protected WWW CreateWww(string url, int version, LoadSource mode) {
			// Counts every request made.
			CreateCount++;
			return new WWW(url);
		}

		// Runs a routine on the shared loader executor.
		protected Coroutine RunRoutine(IEnumerator routine) {
			if (executor == null) {
				executor = CoRoutineExecutorBaseInternal.Build("BundleLoader");
			}
			return executor.RunRoutine(routine);
		}

		// Yield this to wait for the download (and its retries) to finish; the load starts once.
		internal Coroutine Wait {
			get {
				// Built on the first read only; later reads return the same coroutine, so the load
				// never starts twice.
				if (waitRoutine == null) {
					waitRoutine = RunRoutine(EndedRoutine());
				}
				return waitRoutine;
			}
		}

		private IEnumerator EndedRoutine() {
			yield return LoadRoutine;
			// Set only after LoadRoutine has ended. Yielding the loader itself waits until then,
			// so StartLoad or Wait must have run first, or keepWaiting stays true.
			loadEnded = true;
		}

		public override bool keepWaiting {
			get {
				return !loadEnded;
			}
		}

		// Starts the load (once) and gives the loader: yield it to wait, test it for done (then read ErrorMessage), read its Text or bundle.
		internal BundleLoader StartLoad() {
			Coroutine started = Wait;
			return this;
		}

		public static implicit operator bool(BundleLoader loader) {
			// As a bool, a loader is false when null and until IsDone.
			return loader != null && loader.IsDone;
		}

		internal bool Succeeded {
			get {
				return finished;
			}
		}

		internal float progress() {
			return Progress;
		}

		internal void LoadImageInto(Texture2D texture) {
			if (UsingWebRequest) {
				texture.LoadImage(WebRequest.downloadHandler.data);
			} else {
				Www.LoadImageIntoTexture(texture);
			}
		}
	}
}
