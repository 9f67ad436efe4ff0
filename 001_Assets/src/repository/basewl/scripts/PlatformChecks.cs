using UnityEngine;

namespace App {
    internal static partial class PlatformChecks {

        // The page the client runs in (web player), or "" outside a browser.
        internal static string GetPageUrl() {
            if (hostOverride != null) {
                return hostOverride;
            }
            if (cachedHostUrl == null) {
                cachedHostUrl = Application.absoluteURL ?? "";
            }
            return cachedHostUrl;
        }

        // In the login scene: remembers the page and scene the client was started from (see ShouldBootstrap).
        internal static void Initialize() {
            cachedHostUrl = null;
            PlayerPrefs.SetString("ValviVik_Bootstrap_InitURL", Application.absoluteURL);
            PlayerPrefs.SetString("ValviVik_Bootstrap_LoginScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
    }
}

namespace App {
    // The scope a counter of the CounterStore counts in.
    internal enum CounterScope {
    }
}
