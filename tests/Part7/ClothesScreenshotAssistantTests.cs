using System.Collections.Generic;
using System.IO;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The store screenshot assistant dresses a mannequin statue in each item and writes an icon for each of its patterns.
[Collection("PlayMode")]
public class ClothesScreenshotAssistantTests
{
	[Fact]
	public void TheAssistantWritesAnIconForEachPatternOfTheItem()
	{
		Host.Login();
		var skeleton = new GameObject("Female", typeof(Animator));
		new GameObject("Neck").transform.SetParent(skeleton.transform);
		new GameObject("Body", typeof(SkinnedMeshRenderer)).transform.SetParent(skeleton.transform);
		skeleton.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh = new Mesh();
		Resources.Register("Prefabs/Avatars/Female", skeleton);
		Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
		var scarf = GameObject.CreatePrimitive(PrimitiveType.Cube);
		scarf.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { mainTexture = new Texture2D(4, 4) };
		scarf.AddComponent<ClothingItemSettingsBaseInternal>().InternalSettings = new ClothingItemInternalSettings { DoNotEditBonePath = "Neck", DoNotEditOffsetRotation = Quaternion.identity, DoNotEditOffsetScale = Vector3.one };
		// Reflection reaches the loader's private static objectCache field. The cache entry is
		// keyed by the final resource path of the same string later passed as PrefabPath.
		var cache = (IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		cache[AppBootstrap.ToFinalResourcePath("items/4601/scarf.bundle")] = scarf;
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

		string icon = "Assets\\Editor Project\\Publish\\icons\\GameItem_4601_";   // the editor's Windows path (one file name here)
		// The icon files are deleted first so that files left from an earlier run cannot satisfy
		// the existence check.
		File.Delete(icon + "7.jpg");
		File.Delete(icon + "8.jpg");
		var assistant = new GameObject("Assistant").AddComponent<ClothesScreenshotAssistantBehaviourBaseInternal>();
		assistant.SkeletonTemplates = new[] { 11 };
		assistant.StoreData = new ClothesScreenshotAssistantBehaviourBaseInternal.StoreSetup[0];
		assistant.AnimData = new[] { new ClothesScreenshotAssistantBehaviourBaseInternal.AnimSetup { SlotIDs = new[] { 0 }, Clip = new AnimationClip() } };
		assistant.Setup(new[] { new ClothesScreenshotAssistantBehaviourBaseInternal.ItemSetup { ItemID = 4601, Slots = new int[0], BoneName = "Neck", PrefabPath = "items/4601/scarf.bundle" } });
		// The wait runs on the file ending in 8 for up to 3000 frames, and both files are checked
		// afterwards.
		PlayMode.RunUntil(() => File.Exists(icon + "8.jpg"), 3000);
		Assert.True(File.Exists(icon + "7.jpg") && File.Exists(icon + "8.jpg"));
	}
}
