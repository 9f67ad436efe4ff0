/*
 * Holds a bundle key constant and a bundle-loading coroutine that ends at once without loading
 * anything or invoking its callback. Also holds a script download handler whose completion only
 * defers to the base class.
 */
using System.Collections;
using UnityEngine;

public static class OptimizedBundle
{
    public const string BundleKeyAssetName = "ShaderPackData";

    public static IEnumerator LoadFromBundleAsync(AssetBundle bundle, string objectName, System.Action<GameObject> onload)
    {
        yield break;
    }
}

namespace App
{
    class BundleDownloadHandler : UnityEngine.Networking.DownloadHandlerScript
    {
        public UnityEngine.Networking.DownloadHandlerAssetBundle BundleHandler;

        protected override void CompleteContent()
        {
            base.CompleteContent();
        }
    }
}
