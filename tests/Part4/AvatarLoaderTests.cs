/*
 * Loads an avatar whose two clothing items point at asset paths that won't download, over a
 * minimal male skeleton and loading material registered in Resources. It requires the load
 * callback to fire within 300 frames and the loader to then report Loaded, so failed clothing
 * downloads must not stop the avatar from finishing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class AvatarLoaderTests
{
	[Fact]
	public void ClothingThatFailsToDownloadStillLetsTheAvatarFinishLoading()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		App.AppBootstrap.AssetUrl = Host.Server + "/assets";
		var skeleton = new GameObject("Male");
		var body = new GameObject("Body");
		body.transform.SetParent(skeleton.transform);
		body.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
		body.GetComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		Resources.Register("Prefabs/Avatars/Male", skeleton);
		Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
		var loader = new GameObject("Avatar").AddComponent<AvatarLoaderBaseInternal>();
		var data = new PlayerAvatar { Skeleton = 1, Appearance = new PlayerAppearanceData(), Clothing = new List<PlayerClothesItem>
		{
			new PlayerClothesItem { Name = "Shirt", PrefabURL = "clothing/missing-shirt", Slots = new ValidClothingSlots[0] },
			new PlayerClothesItem { Name = "Jeans", PrefabURL = "clothing/missing-jeans", Slots = new ValidClothingSlots[0] },
		} };
		bool loaded = false;
		loader.LoadAvatar(data, true, () => loaded = true);
		PlayMode.RunUntil(() => loaded, 300);
		Assert.True(loader.Loaded);
	}
}
