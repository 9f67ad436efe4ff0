/*
 * Opens two editor tools over a built scene and reads what they draw or log: the Substance
 * mass-conversion window listing scene materials with their textures, and the force scene upload
 * menu that checks for a spawn landmark before uploading. TextureAsset writes a blank PNG of a
 * given size and loads it back as an asset; OnRenderer puts a new named material on a fresh cube.
 */
using System;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class ConvertToSubstanceWindowTests
{
	static Texture2D TextureAsset(string dir, string name, int size)
	{
		Directory.CreateDirectory(dir);
		File.WriteAllBytes(dir + "/" + name + ".png", new Texture2D(size, size).EncodeToPNG());
		return AssetDatabase.LoadAssetAtPath<Texture2D>(dir + "/" + name + ".png");
	}

	static Material OnRenderer(string name, string shader)
	{
		var mat = new Material(Shader.Find(shader)) { name = name };
		GameObject.CreatePrimitive(PrimitiveType.Cube).GetComponent<Renderer>().sharedMaterial = mat;
		return mat;
	}

	[Fact]
	public void MassConversionListsSceneMaterialsLargestFirstWithTheirTextures()
	{
		PlayMode.Reset();
		string dir = "Assets/Part8 Textures " + Guid.NewGuid().ToString("N").Substring(0, 6);
		var small = OnRenderer("Brick", "Standard");
		small.SetTexture("_MainTex", TextureAsset(dir, "brick", 64));
		var big = OnRenderer("Stone", "Standard");
		// Stone's 512 textures outrank Brick's 64, so Stone is listed first and its Albedo and
		// Normal rows come before Brick's Albedo.
		big.SetTexture("_MainTex", TextureAsset(dir, "stone", 512));
		big.SetTexture("_BumpMap", TextureAsset(dir, "stone_n", 512));
		// Water uses a non-Standard shader, so it is counted but gets a notice instead of a
		// convert button, leaving two buttons.
		OnRenderer("Water", "Legacy Shaders/Diffuse");

		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Tools/Substance/Bitmap2Material 3.1/Mass Conversion"));
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		var labels = GUI.Drawn.Where(c => c.Kind == "Label").Select(c => c.Text).ToList();
		Assert.True(labels[0].StartsWith("Total Materials: 3"), labels[0]);
		Assert.True(labels.IndexOf("Stone") < labels.IndexOf("Brick"));
		Assert.Equal(new[] { "Albedo", "Normal", "Albedo" }, labels.Where(l => l == "Albedo" || l == "Normal"));
		Assert.Equal(2, GUI.Drawn.Count(c => c.Text == "Convert to Substance"));
		Assert.Contains("Not Standard Shader", labels);

		// The first Select button is on Stone's row, the largest material, which becomes the
		// selection.
		Assert.True(GuiInput.ClickButton("Select"));
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		Assert.Same(big, Selection.activeObject);
		EditorWindow.GetWindow<ConvertToSubstanceWindow>().Close();
		Directory.Delete(dir, true);
	}

	[Fact]
	public void ForceUploadRefusesASceneWithoutASpawnLandmarkAndUploadsOneWithIt()
	{
		PlayMode.Reset();
		CuratorStatusWindowTests.Curator("BO43KEY");
		Selection.activeGameObject = new GameObject("Scene Settings");
		Selection.activeGameObject.AddComponent<SceneSaveSettingsBaseInternal>().RegionIDSaved = 315;
		var good = Selection.activeGameObject.AddComponent<space.ValviVik.VirtualGoodBaseInternal>();
		(good.ID, good.Type, good.NotForSale) = (12, space.ValviVik.ContentType.Region, true);
		LogHistory.Clear();
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Tools/Debug/Force Scene Upload"));
		Assert.Contains(LogHistory.Entries, e => e.Message.StartsWith("[dialog] Invalid Scene: Scene must contain a landmark"));
		Assert.DoesNotContain(LogHistory.Entries, e => e.Message == "Uploading scene...");

		new GameObject("Spawn").AddComponent<LandmarkBehaviourBaseInternal>().SpawnPoint = true;
		// The second attempt has a spawn-point landmark and the on-demand GI workflow set, and is
		// expected to upload and submit.
		UnityEditor.Lightmapping.giWorkflowMode = UnityEditor.Lightmapping.GIWorkflowMode.OnDemand;
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Tools/Debug/Force Scene Upload"));
		Assert.Contains(LogHistory.Entries, e => e.Message == "Uploading scene...");
		Assert.Contains(LogHistory.Entries, e => e.Message.StartsWith("Submitted item 12 to Curator, task T12-"));
	}
}
