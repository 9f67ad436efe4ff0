using System;
using System.Collections.Generic;

using UnityEngine;

namespace App {
    internal static partial class CounterStore {
        private static Dictionary<global::App.CounterScope, Dictionary<byte, long>> countersByScope = new Dictionary<global::App.CounterScope, Dictionary<byte, long>>();

        private static Dictionary<global::App.CounterScope, Dictionary<byte, long>> previousCountersByScope = new Dictionary<global::App.CounterScope, Dictionary<byte, long>>();

        private static Dictionary<string, long> namedCounters = new Dictionary<string, long>();
    }

    internal static partial class PlatformChecks {

        private static string cachedHostUrl;

        internal static bool DebugOverride = false;

        private static bool bootstrapResult;

        private static bool bootstrapChecked;

        private static string hostOverride = null;

        private static string secretKey1 = "SECRET_KEY_1";

        private static string secretKey2 = "SECRET_KEY_2";

        private static string secretKey3 = "SECRET_KEY_3";

        private static string secretKey4 = "SECRET_KEY_4";

        private static string secretKey5 = "SECRET_KEY_5";

        internal static bool IsVrActive() {
            if (global::UnityEngine.XR.XRSettings.isDeviceActive) {
                return global::UnityEngine.XR.XRSettings.enabled;
            }
            return false;
        }

        internal static bool IsUnrestricted() {
            return true;
        }

        internal static bool IsNotHostedOnKongregate() {
            if (global::KongregateBaseInternal.InUse) {
                return false;
            }
            return true;
        }

        internal static bool IsOutsideKongregate() {
            if (global::KongregateBaseInternal.InUse) {
                return false;
            }
            return true;
        }

        internal static bool IsNotKongregateEmbed() {
            if (global::KongregateBaseInternal.InUse) {
                return false;
            }
            return true;
        }

        internal static bool IsAllowedToRun() {
            if (global::UnityEngine.Application.isEditor) {
                return true;
            }
            if (IsBlockedHost()) {
                return false;
            }
            if (!IsNotUngroundedHost()) {
                return IsAllowedHost();
            }
            return true;
        }

        internal static bool IsNotUngroundedHost() {
            if (global::UnityEngine.Application.isEditor) {
                return true;
            }
            if (global::KongregateBaseInternal.InUse) {
                return false;
            }
            if (GetPageUrl().Contains("ungrounded")) {
                return false;
            }
            return true;
        }

        internal static bool IsKongregateHosted() {
            return global::KongregateBaseInternal.InUse;
        }

        internal static bool IsNotPacoGame() {
            return !GetPageUrl().Contains("pacogame");
        }

        internal static bool UsesReducedPerformancePreset() {
            if (!IsFeatureLocked()) {
                if (!IsTargetPlatformSupported()) {
                    if (global::UnityEngine.SystemInfo.systemMemorySize >= 4000) {
                        return global::UnityEngine.PlayerPrefs.GetInt("space.performance.preset", 1) == 0;
                    }
                }
            }
            return true;
        }

        internal static bool IsPlaceholderFeature() {
            return false;
        }

        internal static bool IsFeatureLocked() {
            return false;
        }

        internal static bool IsFeatureUnlocked() {
            return !IsFeatureLocked();
        }

        internal static bool IsConsolePlatform() {
            if (global::UnityEngine.Application.platform != global::UnityEngine.RuntimePlatform.Android) {
                return global::UnityEngine.Application.platform == global::UnityEngine.RuntimePlatform.SamsungTVPlayer;
            }
            return true;
        }

        internal static bool IsSpecialGrid() {
            return Session.Grid.ID == 207;
        }

        internal static bool IsPremiumGrid() {
            if (Session.Grid != null) {
                return Session.Grid.ID >= 200;
            }
            return false;
        }

        internal static bool IsTargetPlatformSupported() {
#if UNITY_EDITOR
            if (global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.Android || global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.iOS || global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.BlackBerry || global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.WP8Player || global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.WSAPlayer) {
                return true;
            }
#endif
            return false;
        }

        internal static bool IsStandalonePlatform() {
            global::UnityEngine.RuntimePlatform[] platforms = new global::UnityEngine.RuntimePlatform[]{
global::UnityEngine.RuntimePlatform.OSXPlayer,
global::UnityEngine.RuntimePlatform.WindowsPlayer,
global::UnityEngine.RuntimePlatform.LinuxPlayer
};
            if (global::System.Linq.Enumerable.Contains(platforms, global::UnityEngine.Application.platform)) {
                return true;
            }
#if UNITY_EDITOR
            if (global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.StandaloneWindows || global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.StandaloneWindows64 || global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.StandaloneOSXIntel || global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.StandaloneOSXIntel64 || global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.StandaloneOSX || global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.StandaloneLinux || global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.StandaloneLinux64 || global::UnityEditor.EditorUserBuildSettings.activeBuildTarget == global::UnityEditor.BuildTarget.StandaloneLinuxUniversal) {
                return true;
            }
#endif
            return false;
        }

        internal static bool IsBlockedHost() {
            string[] hosts = new string[]{
"gamejolt",
"mahee",
"freeonlinegames",
"fog",
"gamesforwebsites",
"yepi-kids",
"kanogames",
"ungrounded"
};
            if (global::System.Linq.Enumerable.Any(hosts, new global::System.Func<string, bool>(GetPageUrl().Contains))) {
                return true;
            }
            return false;
        }

        internal static bool IsAllowedHost() {
            if (global::UnityEngine.Application.isEditor) {
                return true;
            }
            if (IsTelneliaHost()) {
                return true;
            }
            return !IsBlockedHost();
        }

        internal static bool IsAlwaysEnabled() {
            return true;
        }

        internal static bool IsTelneliaHost() {
            return GetPageUrl().Contains("telnelia.com");
        }

        internal static bool ShouldBootstrap() {
            if (global::KongregateBaseInternal.InUse) {
                return global::KongregateBaseInternal.IsPrimaryListing;
            }
            if (bootstrapChecked) {
                return bootstrapResult;
            }
            bootstrapChecked = true;
            bootstrapResult = !(global::UnityEngine.PlayerPrefs.GetString("ValviVik_Bootstrap_InitURL", "") == global::UnityEngine.Application.absoluteURL) || !(global::UnityEngine.PlayerPrefs.GetString("ValviVik_Bootstrap_LoginScene", "") != "");
            return bootstrapResult;
        }

        internal static bool GetPlatformAppId() {
            if (global::KongregateBaseInternal.InUse) {
                return !string.IsNullOrEmpty(global::KongregateBaseInternal.PlatformAppID);
            }
            return false;
        }

        internal static bool IsDisabledFeature() {
            return false;
        }
	}
}
