/*
 * Exercises the editor pack: the welcome window that opens on load with its Create a region and
 * Import Clothing buttons and startup toggle, the install-settings menu that copies pack project
 * settings, and the insert-parent menu. Pass redraws every open editor window; Drawn runs a pass
 * and reports whether a control with exactly that text was drawn.
 */
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEditor.Rendering;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class EditorPackWindowTests
{
	static void Pass() => GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
	static bool Drawn(string text) { Pass(); return GUI.Drawn.Any(c => c.Text == text); }
	const string CreateRegion = "<b>Create a region</b>\nCreate a blank new region";

	[Fact]
	public void WelcomeWindowOpensOnLoadAndCreatesANewRegionScene()
	{
		PlayMode.Reset();
		Directory.CreateDirectory("Assets/Editor Default Resources/Teldevik");
		File.WriteAllText("Assets/Editor Default Resources/Teldevik/ReleaseNotes.txt", "Release 4.2: new lighting presets");
		EditorPrefs.SetBool("valvivik.editor.startupwindow", true);
		// With the startup pref on, the load hook opens the welcome window, which shows the
		// release notes file.
		UnityEditor.StandIn.Menu.RunInitializeOnLoad();
		Assert.True(Drawn("Release 4.2: new lighting presets"));

		Assert.True(GuiInput.ClickButton(CreateRegion));
		Pass();
		Assert.False(Drawn(CreateRegion));
		// Create a region closes the welcome window, builds a new scene and opens the lighting
		// window, checked by its Baked Lighting label.
		Assert.Equal(new Vector3(100, 1, 100), GameObject.Find("Cube").transform.localScale);
		Assert.Equal(LightShadows.Soft, RenderSettings.sun.shadows);
		Assert.Equal(AmbientMode.Flat, RenderSettings.ambientMode);
		Assert.Equal(Vector3.zero, Object.FindObjectOfType<LandmarkBehaviourBaseInternal>().transform.position);
		Assert.Same(Object.FindObjectOfType<SceneSaveSettingsBaseInternal>().gameObject, Selection.activeGameObject);
		Assert.True(Drawn("Baked Lighting"));
		EditorWindow.GetWindow<SmartLightingWindow>().Close();

		EditorPackWindow.ShowWindow();
		Pass();
		// This toggle turns the startup pref off, so the later load hook leaves the welcome window
		// closed.
		Assert.True(GuiInput.ClickButton("Show this screen on startup"));
		Pass();
		Assert.True(GuiInput.ClickButton("<b>Import Clothing</b>\nQuickstart clothing tool"));
		Pass();
		Assert.True(Drawn("Create Item"));
		EditorWindow.GetWindow<QuickClothingWindow>().Close();
		UnityEditor.StandIn.Menu.RunInitializeOnLoad();
		Assert.False(Drawn(CreateRegion));
	}

	[Fact]
	public void InstallSettingsCopiesTheProjectSettingsAndSetsLinearDeferred()
	{
		PlayMode.Reset();
		Directory.CreateDirectory("Assets/SpacePack/ProjectSettings");
		Directory.CreateDirectory("ProjectSettings");
		File.WriteAllText("Assets/SpacePack/ProjectSettings/InputManager.asset", "pack input");
		File.WriteAllText("Assets/SpacePack/ProjectSettings/TagManager.asset", "pack tags");
		// The project's own TagManager is overwritten by the pack's copy, and InputManager, absent
		// before, is added.
		File.WriteAllText("ProjectSettings/TagManager.asset", "old tags");
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Install Editor Pack Settings..."));
		Assert.Equal("pack tags", File.ReadAllText("ProjectSettings/TagManager.asset"));
		Assert.Equal("pack input", File.ReadAllText("ProjectSettings/InputManager.asset"));
		Assert.Equal(ColorSpace.Linear, PlayerSettings.colorSpace);
		Assert.Equal(RenderingPath.DeferredShading, EditorGraphicsSettings.GetTierSettings(BuildTargetGroup.Standalone, GraphicsTier.Tier3).renderingPath);
	}

	[Fact]
	public void CreateGameObjectAsParentInsertsAParentWithTheSelectedTransform()
	{
		PlayMode.Reset();
		var room = new GameObject("Room");
		var lamp = new GameObject("Lamp");
		lamp.transform.parent = room.transform;
		lamp.transform.position = new Vector3(3, 1, 2);
		Selection.activeGameObject = lamp;
		Assert.True(UnityEditor.StandIn.Menu.Run("GameObject/Create GameObject as Parent"));
		var parent = lamp.transform.parent;
		// The new parent takes the lamp's old place under Room and its world position, so the lamp
		// ends at local zero.
		Assert.Same(room.transform, parent.parent);
		Assert.Equal(new Vector3(3, 1, 2), parent.position);
		Assert.Equal(Vector3.zero, lamp.transform.localPosition);

		Selection.activeGameObject = room;
		UnityEditor.StandIn.Menu.Run("GameObject/Create GameObject as Parent");
		Assert.Null(room.transform.parent.parent);
		// On a root object the new parent becomes the new root, so the chain runs first inserted
		// parent, Room, new root.
		Assert.Same(room.transform.parent, parent.parent.parent);
	}
}
