/*
 * Checks the two iOS texture menu commands. Each test writes two 64x64 PNGs under Assets/Part8,
 * puts them on materials of scene renderers and changes the importer settings of only one. It
 * collects error-level log messages through Application.logMessageReceived while the menu runs,
 * and removes the handler in finally so it cannot reach other tests of the PlayMode collection.
 * The selected-objects command should report the texture with an overridden iPhone DXT5 format.
 * The scene command should report the one whose default platform entry uses DXT1. The untouched
 * texture must produce no error.
 */
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class ProblematicTexturesMenuTests
{
	[Fact]
	public void SelectedObjectsMenuLogsOnlyTexturesCompressedAsDxtForIos()
	{
		PlayMode.Reset();
		Directory.CreateDirectory("Assets/Part8");
		var wall = new GameObject("Wall");
		var materials = new List<Material>();
		foreach (var name in new[] { "dxt", "plain" })
		{
			File.WriteAllBytes($"Assets/Part8/{name}.png", new Texture2D(64, 64).EncodeToPNG());
			materials.Add(new Material(Shader.Find("Standard")) { mainTexture = AssetDatabase.LoadAssetAtPath<Texture2D>($"Assets/Part8/{name}.png") });
		}
		wall.AddComponent<MeshRenderer>().sharedMaterials = materials.ToArray();
		var importer = (TextureImporter)AssetImporter.GetAtPath("Assets/Part8/dxt.png");
		importer.SetPlatformTextureSettings(new TextureImporterPlatformSettings { name = "iPhone", overridden = true, format = TextureImporterFormat.DXT5 });
		// Only the wall is selected, and it carries both materials on one renderer.
		Selection.objects = new Object[] { wall };
		var errors = new List<string>();
		Application.LogCallback log = (m, s, t) => { if (t == LogType.Error) errors.Add(m); };
		Application.logMessageReceived += log;
		try { Assert.True(UnityEditor.StandIn.Menu.Run("Space/Tools/Content/iOS/Find problematic textures in selected objects")); }
		finally { Application.logMessageReceived -= log; }
		Assert.Equal(new[] { "Found DXT compressed iOS texture (Assets/Part8/dxt.png)" }, errors);
	}

	[Fact]
	public void SceneMenuLogsTexturesForcedToDxtOnAllPlatformsInTheScene()
	{
		PlayMode.Reset();
		Directory.CreateDirectory("Assets/Part8");
		foreach (var name in new[] { "forced", "fine" })
		{
			File.WriteAllBytes($"Assets/Part8/{name}.png", new Texture2D(64, 64).EncodeToPNG());
			new GameObject(name).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { mainTexture = AssetDatabase.LoadAssetAtPath<Texture2D>($"Assets/Part8/{name}.png") };
		}
		var importer = (TextureImporter)AssetImporter.GetAtPath("Assets/Part8/forced.png");
		// No overridden flag here: the format goes on the default platform entry, which the
		// expected message describes as forced on all platforms.
		importer.SetPlatformTextureSettings(new TextureImporterPlatformSettings { name = "DefaultTexturePlatform", format = TextureImporterFormat.DXT1 });
		var errors = new List<string>();
		Application.LogCallback log = (m, s, t) => { if (t == LogType.Error) errors.Add(m); };
		Application.logMessageReceived += log;
		try { Assert.True(UnityEditor.StandIn.Menu.Run("Space/Tools/Content/iOS/Find problematic textures in scene")); }
		finally { Application.logMessageReceived -= log; }
		Assert.Equal(new[] { "DXT compression is specified on texture because it is forced on all platforms. (Assets/Part8/forced.png)" }, errors);
	}
}
