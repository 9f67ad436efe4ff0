/*
 * Drives the quick clothing import window through simulated GUI passes. Import repeats the user's
 * steps in order: draw, click "From GameObject", draw, click the skeleton button, set the model
 * and calibration, type the name into the first field, then click "Create Item". It returns the
 * selected GameObject, which the tests read as the created item. Settings creates the upload
 * settings asset whose Business value the first test expects as the brand. That test checks
 * gender, skeleton number and description for each skeleton choice. The second test checks that
 * the Custom skeleton refuses to run without a calibration and moves only the vertices near the
 * calibration surface.
 */
using System.Linq;
using space.ValviVik;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class QuickClothingWindowTests
{
	/// <summary>
	/// Run after every click and edit in Import so the window draws again before the next step
	/// looks for its controls.
	/// </summary>
	static void Pass() => GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);

	static GameObject Import(string skeleton, string name, GameObject model, PortingCalibration calibration = null)
	{
		var window = EditorWindow.GetWindow<QuickClothingWindow>();
		Pass();
		Assert.True(GuiInput.ClickButton("From GameObject"));
		Pass();
		Assert.True(GuiInput.ClickButton(skeleton));
		Pass();
		window.SourceModel = model; // dragged into the object field
		window.Calibration = calibration;
		window.ItemName = ""; // the user clears the last name
		GuiInput.FocusField(0);
		GuiInput.Type(name);
		Pass();
		Assert.True(GuiInput.ClickButton("Create Item"));
		Pass();
		return Selection.activeGameObject;
	}

	static void Settings()
	{
		var settings = ScriptableObject.CreateInstance<CreatorSettings>();
		settings.Business = "Ann Designs";
		AssetDatabase.CreateAsset(settings, "Assets/Editor Default Resources/Space Upload Settings.asset");
	}

	[Fact]
	public void ImportClothingMakesAClothingItemForTheChosenSkeletonFromEachModel()
	{
		PlayMode.Reset();
		Settings();
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Quick Start/Import Clothing"));

		var shirt = Import("Space Male", "Blue Shirt", GameObject.CreatePrimitive(PrimitiveType.Cube));
		var skirt = Import("Space Female", "Red Skirt", GameObject.CreatePrimitive(PrimitiveType.Cube));
		Assert.Equal((Gender.Male, 1), (shirt.GetComponent<ClothingItemSettingsBaseInternal>().Gender, shirt.GetComponent<ClothingItemSettingsBaseInternal>().Skeleton));
		Assert.Equal((Gender.Female, 2), (skirt.GetComponent<ClothingItemSettingsBaseInternal>().Gender, skirt.GetComponent<ClothingItemSettingsBaseInternal>().Skeleton));
		var good = skirt.GetComponent<VirtualGoodBaseInternal>();
		Assert.Equal(("Red Skirt", "Ann Designs"), (good.Description.Name, good.Description.Brand));
		Assert.Equal("Blue Shirt", shirt.GetComponent<VirtualGoodBaseInternal>().Description.Name);
		EditorWindow.GetWindow<QuickClothingWindow>().Close();
	}

	[Fact]
	public void CustomSkeletonPortsTheModelOntoTheBodyThroughTheCalibrationAndNeedsOne()
	{
		PlayMode.Reset();
		Settings();
		QuickClothingWindow.Init();
		var cube = new GameObject("Vest");
		// Three vertices at y = 0.5 form the top and one at y = -0.5 sits below; the two triangles
		// give the mesh faces to port.
		var mesh = new Mesh { vertices = new[] { new Vector3(-.5f, .5f, -.5f), new Vector3(.5f, .5f, -.5f), new Vector3(0, .5f, .5f), new Vector3(0, -.5f, 0) } };
		mesh.triangles = new[] { 0, 1, 2, 0, 3, 1 };
		cube.AddComponent<MeshFilter>().sharedMesh = mesh;
		Assert.Null(Import("Custom", "Vest", cube)); // no calibration: refused
		var body = ScriptableObject.CreateInstance<PortingCalibration>();
		body.Tolerance = 1;
		body.PrimaryVertices = new[] { new Vector3(-2, 0.5f, -2), new Vector3(2, 0.5f, -2), new Vector3(0, 0.5f, 3) };
		// Each secondary vertex is its primary moved down by 0.1, a triangle in the y = 0.5 plane
		// wider than the vest top.
		body.SecondaryVertices = body.PrimaryVertices.Select(v => v - new Vector3(0, 0.1f, 0)).ToArray();
		body.Indices = new[] { 0, 1, 2 };
		var vest = Import("Custom", "Vest", cube, body);
		// Heights are rounded to two decimals and deduplicated, so the four vertices reduce to
		// their distinct y levels.
		var ys = vest.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => Mathf.Round(v.y * 100) / 100).Distinct().OrderBy(y => y);
		Assert.Equal(new[] { -0.5f, 0.6f }, ys); // the top, on the body, follows it; the bottom, away from it, stays
		Assert.Equal(0.9182736f, vest.transform.localScale.x);
		Assert.Equal(Gender.Female, vest.GetComponent<ClothingItemSettingsBaseInternal>().Gender);

		var skirt = new GameObject("Skirt");
		var skin = new GameObject("Skin").AddComponent<SkinnedMeshRenderer>();
		skin.transform.parent = skirt.transform;
		(skin.sharedMesh, skin.sharedMaterials) = (mesh, new[] { new Material(Shader.Find("Standard")) });
		var ported = Import("Custom", "Skirt", skirt, body); // a skinned model is flattened into one mesh first
		// The flattened result keeps no children, so the Skin renderer does not survive under it.
		Assert.Equal(0, ported.transform.childCount);
		Assert.Equal(new[] { -0.5f, 0.6f }, ported.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => Mathf.Round(v.y * 100) / 100).Distinct().OrderBy(y => y));
		EditorWindow.GetWindow<QuickClothingWindow>().Close();
	}
}
