/*
 * Checks that on a WebGL build with the performance preset stored as 0, statues loaded while 100
 * other avatar loaders exist come out at medium detail, with no clothing attached and a ghost
 * material on their body. The test builds a small female skeleton with a body mesh and a head, and
 * a sun-hat item that attaches to the head bone. It registers both where the loader looks for
 * them, runs play mode until all three statues report loading, and then restores the build target
 * and the preference.
 */
using System.Linq;
using App;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Crowds: on a reduced-performance web build NPC avatars load as unclothed ghosts, and past 100 avatars others drop to medium detail.
[Collection("PlayMode")]
public class CrowdPerformanceTests
{
	[Fact]
	public void InACrowdOnAReducedWebBuildStatuesLoadAsMediumDetailGhostsWithoutClothes()
	{
		Host.Login();
		// The previous build target is saved so the finally block can put it back, since the build
		// setting lasts beyond this test.
		var target = EditorUserBuildSettings.activeBuildTarget;
		EditorUserBuildSettings.activeBuildTarget = BuildTarget.WebGL;
		PlayerPrefs.SetInt("space.performance.preset", 0);
		try
		{
			var skeleton = new GameObject("Female");
			var body = new GameObject("Body");
			body.transform.SetParent(skeleton.transform);
			body.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
			body.GetComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			new GameObject("Head").transform.SetParent(skeleton.transform);
			Resources.Register("Prefabs/Avatars/Female", skeleton);
			var hat = new GameObject("Sun Hat");
			hat.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			hat.AddComponent<ClothingItemSettingsBaseInternal>().InternalSettings = new ClothingItemInternalSettings { DoNotEditBonePath = "Head", DoNotEditOffsetRotation = Quaternion.identity, DoNotEditOffsetScale = Vector3.one };
			// The hat goes straight into AssetLoader's private static objectCache under its final
			// resource path, so a request for the sun hat bundle can be answered from the cache.
			var cache = (System.Collections.Generic.IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
			cache[AppBootstrap.ToFinalResourcePath("items/4041/sunhat.bundle")] = hat;
			Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
			// Eight ghost materials, each named "Ghost", are registered under numbered paths, and
			// the last assertion only checks the name prefix, so whichever one the loader picks
			// passes.
			for (int i = 0; i < 8; i++)
				Resources.Register("Materials/Ghosts/Ghost Shader " + i, new Material(Shader.Find("Unlit")) { name = "Ghost" });
			// One hundred avatar loaders fill the scene before the statues are made, so the three
			// statues arrive past that count.
			for (int i = 0; i < 100; i++)
				new GameObject("Passer-by").AddComponent<AvatarLoaderBaseInternal>();
			var statues = Enumerable.Range(0, 3).Select(i => new GameObject("Statue").AddComponent<StatueBaseInternal>()).ToArray();
			int loaded = 0;
			foreach (var statue in statues)
			{
				statue.BaseTemplateID = 11;   // a template wearing a sun hat
				statue.LodLevel = ClothingLOD.High;
				statue.OnLoad += () => loaded++;
			}
			Assert.True(PlayMode.RunUntil(() => loaded == 3, 600));
			foreach (var statue in statues)
			{
				// Each statue asked for High detail but is expected at Medium because of the
				// crowd.
				Assert.Equal(ClothingLOD.Medium, statue.Avatar.LOD);
				Assert.Empty(statue.Avatar.AttachedItems);
				Assert.StartsWith("Ghost", statue.Avatar.MeshRenderer.sharedMaterial.name);
			}
		}
		finally
		{
			EditorUserBuildSettings.activeBuildTarget = target;
			PlayerPrefs.DeleteKey("space.performance.preset");
		}
	}
}
