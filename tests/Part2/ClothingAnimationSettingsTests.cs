/*
 * Builds the smallest avatar the loader can dress: a Male skeleton in Resources with one skinned
 * body and a Hips bone, a loading material, and a Boots object that carries the extended settings.
 * The boots go straight into the asset loader's private static object cache under their final
 * resource path, so LoadAvatar can find them without a download. The test then waits for the load
 * callback and reads back the driver and the loader.
 */
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A clothing item's extended settings as the avatar loader reads them when it dresses the avatar: the item's animator
// controller and its parameter names go to the avatar's animator driver, its heel fix lifts the skeleton.
[Collection("PlayMode")]
public class ClothingAnimationSettingsTests
{
	[Fact]
	public void DressingInAnItemWithItsOwnControllerAndHeelsSwapsTheControllerAndLiftsTheSkeleton()
	{
		PlayMode.Reset();
		// AssetUrl is set before the cache key below is built, so the key is made under the same
		// setting the loader later runs with.
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		var skeleton = new GameObject("Male");
		var skin = new GameObject("Body").AddComponent<SkinnedMeshRenderer>();
		skin.transform.SetParent(skeleton.transform);
		skin.sharedMesh = new Mesh();
		skin.sharedMaterial = new Material(Shader.Find("Standard"));
		skin.bones = new[] { new GameObject("Hips").transform };
		skin.bones[0].SetParent(skeleton.transform);
		Resources.Register("Prefabs/Avatars/Male", skeleton);
		Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
		var mermaid = new RuntimeAnimatorController { name = "Mermaid" };
		var boots = new GameObject("Boots");
		boots.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		boots.AddComponent<ClothingItemSettingsBaseInternal>().ExtraSettings = new ClothingItemExtendedSettings
		{
			Animations = new ClothingItemAnimationSettings { Controller = mermaid, MagnitudeProperty = "Swim", AngleProperty = "Turn" },
			Heel = new ClothingItemHeelSettings { UseHeelSettings = true, HeelAmount = 80, HeightOffset = 0.07f },
		};
		// The cache is private, so it is reached through reflection; renaming the field breaks
		// this line at run time, not at compile time.
		var cache = (IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		cache[AppBootstrap.ToFinalResourcePath("clothing/Boots")] = boots;
		var loader = new GameObject("Avatar").AddComponent<AvatarLoaderBaseInternal>();
		var driver = loader.gameObject.AddComponent<AvatarAnimatorBaseInternal>();
		bool loaded = false;
		var item = new PlayerClothesItem { Name = "Boots", PrefabURL = "clothing/Boots", Slots = new ValidClothingSlots[0] };
		loader.LoadAvatar(new PlayerAvatar { Skeleton = 1, Appearance = new PlayerAppearanceData(), Clothing = new List<PlayerClothesItem> { item } }, true, () => loaded = true);
		PlayMode.RunUntil(() => loaded, 300);
		Assert.Same(mermaid, driver.ControllerTemplate);
		Assert.Equal(("Swim", "Turn"), (driver.AnimatorMagnitudeProperty, driver.AnimatorAngleProperty));
		// A HeightOffset of 0.07 is expected to raise the skeleton by 0.07 on y; HeelAmount 80 is
		// not checked here.
		Assert.Equal((0.07f, 0.07f), (loader.HeightOffset, loader.Skeleton.transform.localPosition.y));
	}
}
