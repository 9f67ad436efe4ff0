/*
 * Loads avatars over a skeleton template registered in Resources, whose skinned body uses Head,
 * Hand_L, LeftArm and RightArm bones. Accessory prefabs are placed straight into AssetLoader's
 * private object cache so that loading them finds them there. The tests check that sliders scale
 * bones after a frame, that clothing and tried-on items are parented to their named bones with
 * their offsets, and that statues loaded from a saved outfit and from a template each end with one
 * item on the head.
 */
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// An avatar is built from its skeleton template and dressed with its downloaded clothing: bone-attached items go onto their bones.
[Collection("PlayMode")]
public class AvatarDressTests
{
	/// <summary>
	/// Builds a prefab with a material and clothing settings that name its bone and offset. It
	/// stores the prefab under the final resource path for "clothing/" plus its name, the same
	/// PrefabURL the tests give their clothing items. Reflection is used because the cache is a
	/// private static field.
	/// </summary>
	static GameObject Accessory(string name, string bone, Vector3 offset)
	{
		var prefab = new GameObject(name);
		prefab.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		var settings = prefab.AddComponent<ClothingItemSettingsBaseInternal>();
		settings.InternalSettings = new ClothingItemInternalSettings { DoNotEditBonePath = bone, DoNotEditOffsetPosition = offset, DoNotEditOffsetRotation = Quaternion.identity, DoNotEditOffsetScale = Vector3.one };
		var cache = (IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		cache[AppBootstrap.ToFinalResourcePath("clothing/" + name)] = prefab;
		return prefab;
	}

	// The skeleton template shipped with the client: a skinned body over its bones.
	static void Skeleton(string name)
	{
		var skeleton = new GameObject(name);
		var body = new GameObject("Body");
		body.transform.SetParent(skeleton.transform);
		var skin = body.AddComponent<SkinnedMeshRenderer>();
		skin.sharedMesh = new Mesh();
		skin.sharedMaterial = new Material(Shader.Find("Standard"));
		skin.bones = new[] { "Head", "Hand_L", "LeftArm", "RightArm" }.Select(b => { var t = new GameObject(b).transform; t.SetParent(skeleton.transform); return t; }).ToArray();
		// A loading material is registered as well, under the Resources path the avatar loads look
		// for.
		Resources.Register("Prefabs/Avatars/" + name, skeleton);
		Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
	}

	[Fact]
	public void BodySlidersScaleTheirBonesEachFrame()
	{
		PlayMode.Reset();
		Skeleton("Male");
		var loader = new GameObject("Avatar").AddComponent<AvatarLoaderBaseInternal>();
		// A head slider of 50 must give a head scale of 1.1, and an arm slider of -100 must give
		// 0.8 on the arm axes checked. Hand_L has no slider and must stay at scale one.
		var sliders = new[] { new PlayerSliderData { SliderName = "SBoneHead", SliderValue = 50 }, new PlayerSliderData { SliderName = "SBoneArm", SliderValue = -100 } };
		bool loaded = false;
		loader.LoadAvatar(new PlayerAvatar { Skeleton = 1, Appearance = new PlayerAppearanceData { SliderData = sliders }, Clothing = new List<PlayerClothesItem>() }, false, () => loaded = true);
		PlayMode.RunUntil(() => loaded, 300);
		// The extra frame runs after loading has finished, so the check covers bone scaling done
		// during frames.
		PlayMode.Frame();
		Transform Bone(string bone) => loader.Skeleton.FindInChildren(bone).transform;
		Assert.Equal(1.1f, Bone("Head").localScale.x, 4);
		Assert.Equal((0.8f, 0.8f), (Bone("LeftArm").localScale.y, Bone("RightArm").localScale.z));
		Assert.Equal(Vector3.one, Bone("Hand_L").localScale);
	}

	[Fact]
	public void DownloadedAccessoriesAreAttachedToTheirBonesAndTheAvatarFinishes()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		Skeleton("Male");
		Accessory("Cap", "Head", new Vector3(0, 0.1f, 0));
		Accessory("Watch", "Hand_L", Vector3.zero);
		var loader = new GameObject("Avatar").AddComponent<AvatarLoaderBaseInternal>();
		var parts = new List<GameObject>();
		// Each attached part is reported here, expected in item order: Cap on Head, then Watch on
		// Hand_L.
		loader.OnLoadClothingPart += parts.Add;
		var data = new PlayerAvatar { Skeleton = 1, Appearance = new PlayerAppearanceData(), Clothing = new List<PlayerClothesItem>
		{
			new PlayerClothesItem { Name = "Cap", PrefabURL = "clothing/Cap", BoneName = "Head", Slots = new ValidClothingSlots[0] },
			new PlayerClothesItem { Name = "Watch", PrefabURL = "clothing/Watch", BoneName = "Hand_L", Slots = new ValidClothingSlots[0] },
		} };
		bool loaded = false;
		loader.LoadAvatar(data, true, () => loaded = true);
		PlayMode.RunUntil(() => loaded, 300);
		Assert.Equal(new[] { "Head", "Hand_L" }, parts.Select(p => p.transform.parent.name));
		// The Cap's 0.1 y offset must show as its local position under the Head bone.
		Assert.Equal(0.1f, parts[0].transform.localPosition.y);
		Assert.Equal(9, parts[1].layer);   // the player's own avatar is on layer 9
		Assert.Equal(2, loader.AttachedItems.Count);
	}

	[Fact]
	public void StatuesLoadASavedOutfitAndATemplateFromTheServer()
	{
		Host.Login();
		Skeleton("Female");
		var cache = (IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		// The hat is also cached under the bundle path items/4041/sunhat.bundle, so a load that
		// asks for that path finds the prefab.
		cache[AppBootstrap.ToFinalResourcePath("items/4041/sunhat.bundle")] = Accessory("Sun Hat", "Head", Vector3.zero);
		var outfit = new GameObject("Outfit").AddComponent<StatueBaseInternal>();
		outfit.PlayerOutfitID = 71;
		var template = new GameObject("Template").AddComponent<StatueBaseInternal>();
		template.BaseTemplateID = 11;
		int loaded = 0;
		outfit.OnLoad += () => loaded++;
		template.OnLoad += () => loaded++;
		// Both statues load together and each raises OnLoad once. RunUntil's result is asserted,
		// so a timeout after 600 frames fails here.
		Assert.True(PlayMode.RunUntil(() => loaded == 2, 600));
		foreach (var statue in new[] { outfit, template })
		{
			Assert.Equal(3041u, statue.Avatar.Details.AvatarID);
			Assert.Equal("Head", statue.Avatar.AttachedItems.Values.Single().transform.parent.name);
		}
	}

	[Fact]
	public void TryingOnDownloadsEachItemAndAttachesItToTheLoadedAvatar()
	{
		PlayMode.Reset();
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		Skeleton("Male");
		Accessory("Visor", "Head", Vector3.zero);
		Accessory("Bracelet", "Hand_L", Vector3.zero);
		var loader = new GameObject("Avatar").AddComponent<AvatarLoaderBaseInternal>();
		bool loaded = false;
		loader.LoadAvatar(new PlayerAvatar { Skeleton = 1, Appearance = new PlayerAppearanceData(), Clothing = new List<PlayerClothesItem>() }, true, () => loaded = true);
		PlayMode.RunUntil(() => loaded, 300);
		var results = new List<AvatarLoaderBaseInternal.AttachObjectResult>();
		// ManuallyAddItem reports through a callback, so the test waits for two results. Each
		// result must carry an object parented to its bone and a main material.
		foreach (var (name, bone) in new[] { ("Visor", "Head"), ("Bracelet", "Hand_L") })
			loader.ManuallyAddItem(new PlayerClothesItem { Name = name, PrefabURL = "clothing/" + name, BoneName = bone, Slots = new ValidClothingSlots[0] }, results.Add);
		PlayMode.RunUntil(() => results.Count == 2, 300);
		Assert.Equal(new[] { "Head", "Hand_L" }, results.Select(r => r.GameObject.transform.parent.name));
		Assert.All(results, r => Assert.NotNull(r.MainMaterial));
	}
}
