/*
 * Reads the build number from the BuildVersion text resource on every get; a missing resource or
 * non-integer text gives 0.
 */
using UnityEngine;

public static partial class BuildVersionCoreBaseInternal
{
    public static int BuildVersion
    {
        get
        {
            var asset = Resources.Load<TextAsset>("BuildVersion");
            int version;
            return asset != null && int.TryParse(asset.text.Trim(), out version) ? version : 0;
        }
    }
}
