/*
 * Tests the furniture quick-start tools. Model builds a root with one child cube scaled 2x1x1 and
 * can strip the cube's collider, so the tools meet models with and without collision. The menu
 * test converts each selected root and checks its furniture and virtual-good components, category,
 * floor placement and main collider. The window test drives QuickFurnitureWindow like a user and
 * expects two distinct prefabs under the prefabs folder. The last test registers a subclass under
 * the name the tools use and expects it to be added in place of the base component.
 */
using System.Linq;
using space.ValviVik;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class QuickFurnitureWindowTests
{
	static GameObject Model(string name, bool withCollider)
	{
		var go = new GameObject(name);
		var part = GameObject.CreatePrimitive(PrimitiveType.Cube);
		part.transform.parent = go.transform;
		part.transform.localScale = new Vector3(2, 1, 1);
		if (!withCollider) Object.DestroyImmediate(part.GetComponent<Collider>());
		return go;
	}

	[Fact]
	public void MakeFurnitureFromSelectionTurnsEachRootIntoAFurniturePrefab()
	{
		PlayMode.Reset();
		var chair = Model("Chair", true);
		var lamp = Model("Lamp", false);
		Selection.objects = new Object[] { chair, lamp };
		// With this dialog answer the converted objects end up selected as assets under the
		// prefabs folder, as the final assertions check; it is set back to 0 at the end.
		UnityEditor.StandIn.Answers.DialogComplex = 2;
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Quick Start/Furniture/Make furniture from selection"));

		foreach (var go in new[] { chair, lamp })
		{
			var good = go.GetComponent<VirtualGoodBaseInternal>();
			Assert.Equal(ContentType.Furniture, good.Type);
			Assert.Equal((go.name, "Furniture/Others"), (good.Description.Name, good.Category));
			var furniture = go.GetComponent<RoomFurnitureBaseInternal>();
			Assert.True(furniture.PlaceOnFloor);
			Assert.Same(go.GetComponentInChildren<Collider>(), furniture.MainCollider);
		}
		// The lamp's cube had its collider removed, so its main collider is a MeshCollider the
		// tool added, and it must be convex.
		Assert.True(((MeshCollider)lamp.GetComponent<RoomFurnitureBaseInternal>().MainCollider).convex);
		Assert.Equal(2, Selection.objects.Length);
		Assert.All(Selection.objects, o => Assert.StartsWith("Assets/Teldevik Prefabs/", AssetDatabase.GetAssetPath(o)));
		UnityEditor.StandIn.Answers.DialogComplex = 0;
	}

	/// <summary>
	/// Opens the window's "From GameObject" page, sets the model and types the name into the first
	/// field, with a pass between steps; the caller passes the window the menu opened.
	/// </summary>
	static GameObject Import(QuickFurnitureWindow window, GameObject model, string name)
	{
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		Assert.True(GuiInput.ClickButton("From GameObject"));
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		window.ConvertToModel = model; // dragged into the object field
		window.ItemName = ""; // the user clears the last name
		GuiInput.FocusField(0);
		GuiInput.Type(name);
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		Assert.True(GuiInput.ClickButton("Create Item"));
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		return (GameObject)Selection.activeObject;
	}

	[Fact]
	public void FurnitureImportMakesANamedFurniturePrefabFromEachGameObject()
	{
		PlayMode.Reset();
		// Creates the upload settings asset with default values before the window opens.
		AssetDatabase.CreateAsset(ScriptableObject.CreateInstance<CreatorSettings>(), "Assets/Editor Default Resources/Space Upload Settings.asset");
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Quick Start/Import Furniture"));
		var window = EditorWindow.GetWindow<QuickFurnitureWindow>();
		var sofa = Import(window, Model("Sofa", true), "Red Sofa");
		var bench = Import(window, Model("Bench", false), "Oak Bench");

		// Two different asset paths show the second import made its own prefab rather than
		// overwriting the first.
		Assert.NotEqual(AssetDatabase.GetAssetPath(sofa), AssetDatabase.GetAssetPath(bench));
		foreach (var (prefab, name) in new[] { (sofa, "Red Sofa"), (bench, "Oak Bench") })
		{
			Assert.StartsWith("Assets/Teldevik Prefabs/", AssetDatabase.GetAssetPath(prefab));
			Assert.Equal(name, prefab.GetComponent<VirtualGoodBaseInternal>().Description.Name);
			Assert.True(prefab.GetComponent<RoomFurnitureBaseInternal>().PlaceOnFloor);
		}
		window.Close();
	}

	// A project's own furniture component, registered under the name the tools add.
	public class Shelf : RoomFurnitureBaseInternal { }

	[Fact]
	public void FurnitureToolsAddTheComponentRegisteredUnderTheirName()
	{
		PlayMode.Reset();
		// Removed again in finally, so the registration does not outlast this test even if an
		// assertion fails.
		ComponentCache.Registrations["RoomFurniture"] = typeof(Shelf);
		try
		{
			var shelf = Model("Shelf", true);
			var desk = Model("Desk", true);
			Selection.objects = new Object[] { shelf, desk };
			UnityEditor.StandIn.Answers.DialogComplex = 1; // keep them in the scene
			Assert.True(UnityEditor.StandIn.Menu.Run("Space/Quick Start/Furniture/Make furniture from selection"));
			Assert.All(new[] { shelf, desk }, go => Assert.IsType<Shelf>(go.GetComponent<RoomFurnitureBaseInternal>()));
			// The virtual-good component is still added as the base type while the furniture
			// registration is in place.
			Assert.IsType<VirtualGoodBaseInternal>(desk.GetComponent<VirtualGoodBaseInternal>());
		}
		finally { ComponentCache.Registrations.Remove("RoomFurniture"); UnityEditor.StandIn.Answers.DialogComplex = 0; }
	}
}
