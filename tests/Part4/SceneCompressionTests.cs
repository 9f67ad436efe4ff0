/*
 * Writes a 1024x512 PNG into the project and puts it on a scene material. It sets the mobile
 * compression to a 4096 maximum with one reduction level, presses Apply Compression Settings in
 * the settings inspector, and then reads the importer's per-platform maximum sizes.
 */
using System.IO;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class SceneCompressionTests
{
	[Fact]
	public void ApplyCompressionSettingsSetsEveryPlatformOfASceneTextureEachReductionLevelHalvingIt()
	{
		PlayMode.Reset();
		Directory.CreateDirectory("Assets/Part4");
		File.WriteAllBytes("Assets/Part4/wall.png", new Texture2D(1024, 512).EncodeToPNG());
		var wall = new GameObject("Wall");
		wall.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { mainTexture = AssetDatabase.LoadAssetAtPath<Texture2D>("Assets/Part4/wall.png") };
		var settings = new GameObject("Settings").AddComponent<SceneSaveSettingsBaseInternal>();
		settings.CompressionMobile.MaxTextureResolution = 4096;
		settings.CompressionMobile.TextureReductionLevels = 1;
		var inspector = Editor.CreateEditor(settings);
		// An inspector pass runs before the click so that the button exists to be found.
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.True(GuiInput.ClickButton("Apply Compression Settings"));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		var importer = (TextureImporter)AssetImporter.GetAtPath("Assets/Part4/wall.png");
		// Standalone keeps 1024, the texture's larger side; Android, iPhone and WebGL get that
		// value halved once, 512, for their single reduction level.
		Assert.Equal(1024, importer.GetPlatformTextureSettings("Standalone").maxTextureSize);
		Assert.Equal(512, importer.GetPlatformTextureSettings("Android").maxTextureSize);
		Assert.Equal(512, importer.GetPlatformTextureSettings("iPhone").maxTextureSize);
		Assert.Equal(512, importer.GetPlatformTextureSettings("WebGL").maxTextureSize);
	}
}
