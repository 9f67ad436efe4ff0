/*
 * Sets up lightmap packagers for export on two lightmap-static walls, one each, then clears them
 * all with a single menu call run as in edit mode.
 */
using UnityEditor;
using UnityEditor.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class ClearLightmapsMenuTests
{
	[Fact]
	public void ClearLightmapsRemovesEveryPackagerAtOnceInEditMode()
	{
		PlayMode.Reset();
		var walls = new[] { new GameObject("North Wall"), new GameObject("South Wall") };
		foreach (var wall in walls)
		{
			wall.AddComponent<MeshRenderer>().lightmapIndex = 2;
			GameObjectUtility.SetStaticEditorFlags(wall, StaticEditorFlags.LightmapStatic);
		}
		Assert.True(Menu.Run("Space/Tools/Export/Setup Lightmaps for Export"));
		Assert.Equal(2, Object.FindObjectsOfType<LightmapPackagerBaseInternal>().Length);

		Application.isPlaying = false; // an edit-time tool
		try { Assert.True(Menu.Run("Space/Tools/Export/Clear Lightmaps")); }
		finally { Application.isPlaying = true; }
		Assert.Empty(Object.FindObjectsOfType<LightmapPackagerBaseInternal>());
	}
}
