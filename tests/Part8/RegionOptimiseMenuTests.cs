/*
 * Checks that the detail-layer command sorts renderers into three named layers by size. Box gives
 * an object a mesh with only its bounds set, so sizes of 1, 20 and 40x10x40 should land on
 * NotImportant, ImportantInScene and VeryImportantInScene.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class RegionOptimiseMenuTests
{
	static GameObject Box(Vector3 size)
	{
		var go = new GameObject("Box");
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, size) };
		go.AddComponent<MeshRenderer>();
		return go;
	}

	[Fact]
	public void AssignDetailLayersPutsEachRendererOnTheLayerOfItsSize()
	{
		PlayMode.Reset();
		var pebble = Box(new Vector3(1, 1, 1));
		var house = Box(new Vector3(20, 20, 20));
		var hill = Box(new Vector3(40, 10, 40));

		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Region Tools/Optimise/Assign Detail Layers"));

		Assert.Equal(LayerMask.NameToLayer("NotImportant"), pebble.layer);
		Assert.Equal(LayerMask.NameToLayer("ImportantInScene"), house.layer);
		Assert.Equal(LayerMask.NameToLayer("VeryImportantInScene"), hill.layer);
	}
}
