/*
 * Builds a root with a lightmap-static wall and a prop without the static flag, then runs the
 * editor menu that sets up lightmaps for export. After the wall's lightmap index is cleared, three
 * play frames must restore the index and scale-offset and remove the packager component from the
 * root.
 */
using UnityEditor;
using UnityEditor.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class LightmapExportTests
{
	[Fact]
	public void SetupStoresStaticRenderersAndStartReappliesThem()
	{
		PlayMode.Reset();
		var root = new GameObject("Building");
		var wall = new GameObject("Wall");
		wall.transform.SetParent(root.transform);
		var lit = wall.AddComponent<MeshRenderer>();
		lit.lightmapIndex = 3;
		lit.lightmapScaleOffset = new Vector4(1, 1, 0.5f, 0.25f);
		GameObjectUtility.SetStaticEditorFlags(wall, StaticEditorFlags.LightmapStatic);
		var prop = new GameObject("Prop");
		prop.transform.SetParent(root.transform);
		prop.AddComponent<MeshRenderer>().lightmapIndex = 5;

		Assert.True(Menu.Run("Space/Tools/Export/Setup Lightmaps for Export"));
		var package = root.GetComponent<LightmapPackagerBaseInternal>();
		// Only the static wall is stored: the prop's renderer has a lightmap index but lacks the
		// static flag.
		Assert.Single(package.Data);

		// Clearing the index proves that the value seen after Run comes from the stored data.
		lit.lightmapIndex = -1;
		PlayMode.Run(3);
		Assert.Equal(3, lit.lightmapIndex);
		Assert.Equal(new Vector4(1, 1, 0.5f, 0.25f), lit.lightmapScaleOffset);
		Assert.True(root.GetComponent<LightmapPackagerBaseInternal>() == null);
	}
}
