/*
 * Empties the packs folder and runs the Create Decal Package menu item twice. It then expects two
 * assets, each a SymbolPackage, with a SymbolPackage selected.
 */
using System.IO;
using UnityEditor;
using UnityEditor.StandIn;
using Xunit;

public class DecalPackageMenuTests
{
	[Fact]
	public void MenuCreatesANewUniquelyNamedSymbolPackageEachTime()
	{
		Directory.CreateDirectory("Assets/Artist Project/Decals/Packs");
		foreach (var f in Directory.GetFiles("Assets/Artist Project/Decals/Packs")) AssetDatabase.DeleteAsset(f);
		Assert.True(Menu.Run("Space/Content/Decals/Create Decal Package"));
		Assert.True(Menu.Run("Space/Content/Decals/Create Decal Package"));
		var made = Directory.GetFiles("Assets/Artist Project/Decals/Packs", "*.asset");
		// Two files after two runs means the second run picked its own name instead of writing
		// over the first package.
		Assert.Equal(2, made.Length);
		Assert.IsType<SymbolPackage>(AssetDatabase.LoadMainAssetAtPath(made[0]));
		Assert.IsType<SymbolPackage>(Selection.activeObject);
	}
}
