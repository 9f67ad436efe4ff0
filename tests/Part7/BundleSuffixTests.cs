using UnityEditor;
using UnityEngine;
using Xunit;

// Platform bundle and scene-bundle suffixes, as the scene loader swaps them into a region's URLs (and the editor's build targets map to them).
public class BundleSuffixTests
{
	[Fact]
	public void EachPlatformHasItsBundleAndSceneSuffix()
	{
		Assert.Equal(".andbundle", BundleSuffix.GetBundleSuffix(RuntimePlatform.Android));
		Assert.Equal(".webssab", BundleSuffix.GetSSABSuffix(RuntimePlatform.WebGLPlayer));
		Assert.Equal(".iosbundle", BundleSuffix.GetBundleSuffix(BuildTarget.iOS));
		Assert.Equal(".ssab", BundleSuffix.GetSSABSuffix(BuildTarget.StandaloneWindows64));
		// Derived from the bundle suffix, e.g. ".andbundle" becomes "_andbundle.xml" on Android.
		Assert.Equal(BundleSuffix.GetBundleSuffix(Application.platform).Replace(".", "_") + ".xml", BundleSuffix.CurrentPlatformXmlSuffix);
	}
}
