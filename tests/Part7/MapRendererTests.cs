using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The local map: the renderer on the main camera starts, renders the ortho map camera into its texture and is the instance.
[Collection("PlayMode")]
public class MapRendererTests
{
	[Fact]
	public void StartRendersTheMapAndSetsTheInstance()
	{
		PlayMode.Reset();
		var main = new GameObject("Main Camera") { tag = "MainCamera" };
		main.AddComponent<Camera>();
		main.AddComponent<PerformanceControllerBaseInternal>();
		new GameObject("Ground").transform.position = new Vector3(100, 0, 40);
		var map = main.AddComponent<MapRendererBaseInternal>();
		// Set before the first frame, so Start finds the ortho camera.
		map.OrthoMapCamera = new GameObject("OrthoMapCamera");
		map.OrthoMapCamera.AddComponent<Camera>();
		// Two frames: Start, then the first render into the texture.
		PlayMode.Run(2);
		Assert.Same(map, MapRendererBaseInternal.Instance);
		Assert.NotNull(map.MapTexture);
		Assert.True(map.CanUseMap);
	}
}
