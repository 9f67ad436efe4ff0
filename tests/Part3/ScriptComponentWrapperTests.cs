using TeldeVik.Scripting.Components;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class ScriptComponentWrapperTests
{
	[Fact]
	public void TerrainSetHeightWritesColumnXRowY()
	{
		PlayMode.Reset();
		var terrain = new GameObject("Terrain").AddComponent<Terrain>();
		terrain.terrainData = new TerrainData();
		var wrapper = new STerrain(terrain);
		wrapper.SetHeight(3, 1, 0.5f);
		Assert.Equal(0.5f, terrain.terrainData.GetHeights(3, 1, 1, 1)[0, 0]);
		Assert.Equal(0f, terrain.terrainData.GetHeights(1, 3, 1, 1)[0, 0]);
		Assert.Equal(0.5f, wrapper.GetHeights()[1, 3]);
	}
}
