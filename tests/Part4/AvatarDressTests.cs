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

	[Fact]
	public void DownloadedAccessoriesAreAttachedToTheirBonesAndTheAvatarFinishes()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		var skeleton = new GameObject("Male");
		var body = new GameObject("Body");
		body.transform.SetParent(skeleton.transform);
		body.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
		body.GetComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		new GameObject("Head").transform.SetParent(skeleton.transform);
		new GameObject("Hand_L").transform.SetParent(skeleton.transform);
		Resources.Register("Prefabs/Avatars/Male", skeleton);
		Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
		Accessory("Cap", "Head", new Vector3(0, 0.1f, 0));
		Accessory("Watch", "Hand_L", Vector3.zero);
		var loader = new GameObject("Avatar").AddComponent<AvatarLoaderBaseInternal>();
		var parts = new List<GameObject>();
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
		Assert.Equal(0.1f, parts[0].transform.localPosition.y);
		Assert.Equal(9, parts[1].layer);   // the player's own avatar is on layer 9
		Assert.Equal(2, loader.AttachedItems.Count);
	}

	[Fact]
	public void StatuesLoadASavedOutfitAndATemplateFromTheServer()
	{
		Host.Login();
		foreach (var name in new[] { "Female", "Male" })
		{
			var skeleton = new GameObject(name);
			var body = new GameObject("Body");
			body.transform.SetParent(skeleton.transform);
			body.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
			body.GetComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			new GameObject("Head").transform.SetParent(skeleton.transform);
			Resources.Register("Prefabs/Avatars/" + name, skeleton);
		}
		Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
		var cache = (IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		cache[AppBootstrap.ToFinalResourcePath("items/4041/sunhat.bundle")] = Accessory("Sun Hat", "Head", Vector3.zero);
		var outfit = new GameObject("Outfit").AddComponent<StatueBaseInternal>();
		outfit.PlayerOutfitID = 71;
		var template = new GameObject("Template").AddComponent<StatueBaseInternal>();
		template.BaseTemplateID = 11;
		int loaded = 0;
		outfit.OnLoad += () => loaded++;
		template.OnLoad += () => loaded++;
		Assert.True(PlayMode.RunUntil(() => loaded == 2, 600));
		foreach (var statue in new[] { outfit, template })
		{
			Assert.Equal(3041u, statue.Avatar.Details.AvatarID);
			Assert.Equal("Head", statue.Avatar.AttachedItems.Values.Single().transform.parent.name);
		}
	}
}
