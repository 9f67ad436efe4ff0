/*
 * Tests the two tabs of SmartLightingWindow through GUI passes. The baked test supplies a nav mesh
 * triangle, applies the default choices, and checks the lightmap settings and a probe rig built
 * over that triangle. It then toggles two options, picks Outdoors and BlockSized, and expects
 * Enlighten, smaller resolutions, the same rig and a bake request. The presets test saves the
 * scene lighting to a uniquely named asset, applies it and checks the sun and post zone it brings,
 * then applies the three-light rig.
 */
using System;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class SmartLightingWindowTests
{
	static void Pass() => GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);

	[Fact]
	public void BakedTabAppliesTheBakeSettingsAndBuildsAProbeRigOverTheNavMesh()
	{
		PlayMode.Reset();
		// One triangle 40 units along each leg; clearing it in finally keeps it from reaching
		// other tests even when Apply fails.
		BakedNavMesh.Triangulation = new NavMeshTriangulation { vertices = new[] { Vector3.zero, new Vector3(40, 0, 0), new Vector3(0, 0, 40) }, indices = new[] { 0, 1, 2 }, areas = new[] { 0 } };
		try
		{
			Assert.True(UnityEditor.StandIn.Menu.Run("Space/Lighting/Smart Lighting Presets"));
			Pass();
			Assert.True(GuiInput.ClickButton("Apply"));
			Pass();
		}
		finally { BakedNavMesh.Triangulation = null; }

		// Indoors, no baking: building-sized resolutions, GI off, progressive lightmapper for static lighting.
		Assert.Equal((7f, 0.1f), (LightmapEditorSettings.bakeResolution, LightmapEditorSettings.realtimeResolution));
		Assert.False(Lightmapping.bakedGI || Lightmapping.realtimeGI);
		Assert.Equal(LightmapEditorSettings.Lightmapper.ProgressiveCPU, LightmapEditorSettings.lightmapper);
		// Kept to compare later: applying again with the probe rig option clicked must leave this
		// same component in place.
		var placer = GameObject.Find("Automatic Light Probe Rig").GetComponentInChildren<ProbeNavMesh>();
		Assert.Equal(20f, placer.Density);
		Assert.Equal(4, placer.Levels.Length);
		Assert.NotEmpty(placer.GetComponent<LightProbeGroup>().probePositions);

		// For a day/night cycle and no probe rig, then baked at once: Enlighten, the rig left as it was.
		Assert.True(GuiInput.ClickButton("Optimise for static lighting"));
		Assert.True(GuiInput.ClickButton("Create probe rig"));
		Pass();
		foreach (var pick in new[] { "Outdoors", "BlockSized" })
		{
			GuiInput.Choose(pick);
			Pass();
		}
		// Cleared so the bake request found afterwards must come from this click.
		LogHistory.Clear();
		Assert.True(GuiInput.ClickButton("Apply and Bake Now"));
		Pass();
		Assert.Equal(LightmapEditorSettings.Lightmapper.Enlighten, LightmapEditorSettings.lightmapper);
		Assert.Equal((1f, 0.01f), (LightmapEditorSettings.bakeResolution, LightmapEditorSettings.realtimeResolution));   // outdoors, block-sized
		Assert.Same(placer, GameObject.Find("Automatic Light Probe Rig").GetComponentInChildren<ProbeNavMesh>());
		Assert.Contains(LogHistory.Entries, e => e.Message.StartsWith("[stand-in] Lightmapping.BakeAsync"));
		EditorWindow.GetWindow<SmartLightingWindow>().Close();
	}

	[Fact]
	public void PresetsTabSavesTheSceneAsAPresetAppliesItWithItsPostZoneAndBuildsTheThreeLightRig()
	{
		PlayMode.Reset();
		var oldSun = new GameObject("Old Sun").AddComponent<Light>();
		oldSun.type = LightType.Directional;
		oldSun.intensity = 0.7f;
		var profile = ScriptableObject.CreateInstance<SpacePostProcessingProfile>();
		new GameObject("Old Post").AddComponent<PostZoneBaseInternal>().Profile = profile;
		// A random suffix keeps the preset asset from clashing with one left by an earlier run.
		string name = "Part8 Dusk " + Guid.NewGuid().ToString("N").Substring(0, 6);
		// The save path for the preset; emptied again right after saving.
		UnityEditor.StandIn.Answers.Panel = "Assets/Lighting/" + name + ".asset";
		UnityEditor.StandIn.Menu.Run("Space/Lighting/Smart Lighting Presets");
		Pass();
		Assert.True(GuiInput.ClickButton("Presets"));
		Pass();
		Assert.True(GuiInput.ClickButton("Save Current Scene to Preset"));
		Pass();
		UnityEditor.StandIn.Answers.Panel = "";

		SmartLightingWindow.Init();
		Pass();
		// After Init and a pass the saved preset is drawn as a button under its own name.
		Assert.True(GuiInput.ClickButton(name));
		Pass();
		var applied = UnityEngine.Object.FindObjectsOfType<Light>().Single(l => l.type == LightType.Directional);
		// Exactly one directional light remains, so the old sun was replaced; the new one keeps
		// the saved 0.7 intensity.
		Assert.Equal(("Directional Light", 0.7f), (applied.name, applied.intensity));
		var post = UnityEngine.Object.FindObjectsOfType<PostZoneBaseInternal>().Single();   // the old global zone gives way to the preset's
		Assert.Equal(("Post Settings", true), (post.name, post.GlobalDefaultZone));
		Assert.Same(profile, post.Profile);

		Assert.True(GuiInput.ClickButton("Apply"));
		Pass();
		var rig = UnityEngine.Object.FindObjectOfType<SmartLightingInstanceBaseInternal>().transform;
		Assert.Equal(new[] { "Sun Light", "Sky Light", "Bounce Light" }, Enumerable.Range(0, rig.childCount).Select(i => rig.GetChild(i).name));
		// The rig's three children are now the only directional lights, so the preset's sun is
		// gone.
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Light>().Count(l => l.type == LightType.Directional));
		Assert.Equal(1.25f, rig.GetChild(0).GetComponent<Light>().intensity);
		Assert.Equal(UnityEngine.Rendering.AmbientMode.Trilight, RenderSettings.ambientMode);
		Assert.False(RenderSettings.fog);
		EditorWindow.GetWindow<SmartLightingWindow>().Close();
	}
}
