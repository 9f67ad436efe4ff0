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
		Assert.True(((MeshCollider)lamp.GetComponent<RoomFurnitureBaseInternal>().MainCollider).convex);
		Assert.Equal(2, Selection.objects.Length);
		Assert.All(Selection.objects, o => Assert.StartsWith("Assets/Teldevik Prefabs/", AssetDatabase.GetAssetPath(o)));
		UnityEditor.StandIn.Answers.DialogComplex = 0;
	}

	[Fact]
	public void FurnitureImportMakesANamedFurniturePrefabFromAGameObject()
	{
		PlayMode.Reset();
		AssetDatabase.CreateAsset(ScriptableObject.CreateInstance<CreatorSettings>(), "Assets/Editor Default Resources/Space Upload Settings.asset");
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Quick Start/Import Furniture"));
		var window = EditorWindow.GetWindow<QuickFurnitureWindow>();
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		Assert.True(GuiInput.ClickButton("From GameObject"));
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		window.ConvertToModel = Model("Sofa", true); // dragged into the object field
		GuiInput.FocusField(0);
		GuiInput.Type("Red Sofa");
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		Assert.True(GuiInput.ClickButton("Create Item"));
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);

		var prefab = (GameObject)Selection.activeObject;
		Assert.StartsWith("Assets/Teldevik Prefabs/", AssetDatabase.GetAssetPath(prefab));
		Assert.Equal("Red Sofa", prefab.GetComponent<VirtualGoodBaseInternal>().Description.Name);
		window.Close();
	}
}
