using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class BundleSuffix
{
    public static string CurrentPlatformXmlSuffix { get { return GetBundleSuffix(Application.platform).Replace(".", "_") + ".xml"; } }
    public static string CurrentPlatformSuffix { get { return GetBundleSuffix(Application.platform); } }
    public static string CurrentPlatformSSABSuffix { get { return GetSSABSuffix(Application.platform); } }

    public static string GetBundleSuffix(RuntimePlatform platform)
    {
        switch (platform)
        {
            case RuntimePlatform.Android:
                return ".andbundle";
            case RuntimePlatform.IPhonePlayer:
                return ".iosbundle";
            case RuntimePlatform.WebGLPlayer:
                return ".webbundle";
            case RuntimePlatform.WP8Player:
                return ".winbundle";
            default:
                return ".stanbundle";
        }
    }

    public static string GetSSABSuffix(RuntimePlatform platform)
    {
        switch (platform)
        {
            case RuntimePlatform.Android:
                return ".andssab";
            case RuntimePlatform.IPhonePlayer:
                return ".iosssab";
            case RuntimePlatform.WebGLPlayer:
                return ".webssab";
            case RuntimePlatform.WP8Player:
                return ".winssab";
            default:
                return ".ssab";
        }
    }

#if UNITY_EDITOR
    public static BuildTarget[] BundleTargets { get { return new BuildTarget[] { EditorUserBuildSettings.activeBuildTarget }; } }

    public static string GetSSABSuffix(BuildTarget target)
    {
        switch (target)
        {
            case BuildTarget.Android:
                return GetSSABSuffix(RuntimePlatform.Android);
            case BuildTarget.iOS:
                return GetSSABSuffix(RuntimePlatform.IPhonePlayer);
            case BuildTarget.WebGL:
                return GetSSABSuffix(RuntimePlatform.WebGLPlayer);
            default:
                return GetSSABSuffix(RuntimePlatform.WindowsPlayer);
        }
    }

    public static string GetBundleSuffix(BuildTarget target)
    {
        switch (target)
        {
            case BuildTarget.Android:
                return GetBundleSuffix(RuntimePlatform.Android);
            case BuildTarget.iOS:
                return GetBundleSuffix(RuntimePlatform.IPhonePlayer);
            case BuildTarget.WebGL:
                return GetBundleSuffix(RuntimePlatform.WebGLPlayer);
            default:
                return GetBundleSuffix(RuntimePlatform.WindowsPlayer);
        }
    }
#endif
}
