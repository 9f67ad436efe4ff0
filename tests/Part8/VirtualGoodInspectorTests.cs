using System.Linq;
using space.ValviVik;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class VirtualGoodInspectorTests
{
	[Fact]
	public void InspectorWarnsASceneGoodIsNoPrefabAndFixNowSavesAndSelectsIt()
	{
		PlayMode.Reset();
		var good = new GameObject("Inspector Lamp").AddComponent<VirtualGoodBaseInternal>();
		good.Type = ContentType.Furniture;
		good.Description = new VirtualGoodDescription(); // Unity's serializer fills serializable fields
		var inspector = Editor.CreateEditor(good);
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.Contains(GUI.Drawn, c => c.Text.StartsWith("The selected virtual good is not a Prefab"));
		// Furniture type with no room furniture component adds a second warning alongside the
		// prefab one.
		Assert.Contains(GUI.Drawn, c => c.Text.StartsWith("Upload type is set to Furniture, however no room furniture"));

		Assert.True(GuiInput.ClickButton("Fix Now"));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		// The saved prefab path is built from the object's name, and the selection moves to the
		// new asset rather than the scene object.
		Assert.StartsWith("Assets/Teldevik Prefabs/Inspector Lamp", AssetDatabase.GetAssetPath(Selection.activeGameObject));
		Assert.NotNull(Selection.activeGameObject.GetComponent<VirtualGoodBaseInternal>());
	}

	[Fact]
	public void TabsPickACategoryAddATranslationAndCopyTheBrandIcon()
	{
		PlayMode.Reset();
		var creator = ScriptableObject.CreateInstance<CreatorSettings>();
		creator.DefaultBrandIcon = new Texture2D(16, 16);
		// The inspector finds the default brand icon through a settings asset at this path, so it
		// is created here before "Copy" is clicked.
		AssetDatabase.CreateAsset(creator, "Assets/Editor Default Resources/Space Upload Settings.asset");
		var good = new GameObject("Tab Chair").AddComponent<VirtualGoodBaseInternal>();
		good.Description = new VirtualGoodDescription();
		var inspector = Editor.CreateEditor(good);
		// Each click needs a draw pass to register the button and a second pass for its handler to
		// run and redraw.
		void Click(string button) { GuiInput.RunPass(() => inspector.OnInspectorGUI()); Assert.True(GuiInput.ClickButton(button)); GuiInput.RunPass(() => inspector.OnInspectorGUI()); }
		UnityEditor.StandIn.Answers.MenuChoice = 6;
		try { Click("Pick..."); }
		finally { UnityEditor.StandIn.Answers.MenuChoice = -1; }
		Assert.Equal("Furniture/Seating", good.Category);
		Click("Detail");
		Click("Add New Translation");
		Assert.Single(good.Localised);
		Click("Icons");
		Click("Copy");
		// Assert.Same shows the same texture reference is copied, not a duplicate.
		Assert.Same(creator.DefaultBrandIcon, good.BrandIcon);
	}

	[Fact]
	public void UploadTabClearsARegionsCuratorIdAndResumesAnother()
	{
		PlayMode.Reset();
		var region = new GameObject("Old Harbour").AddComponent<SceneSaveSettingsBaseInternal>();
		(region.RegionURL, region.RegionURLSaved, region.RegionIDSaved) = ("harbour", "harbour", 314);
		var good = region.gameObject.AddComponent<VirtualGoodBaseInternal>();
		(good.Type, good.ID, good.Description) = (ContentType.Region, 5, new VirtualGoodDescription());
		var inspector = Editor.CreateEditor(good);
		void Click(string button) { GuiInput.RunPass(() => inspector.OnInspectorGUI()); Assert.True(GuiInput.ClickButton(button)); GuiInput.RunPass(() => inspector.OnInspectorGUI()); }
		Click("Upload");
		Click("Clear ID");
		// Clearing resets the good's ID and the region's saved ID to 0 and empties its URL, while
		// RegionURLSaved is not checked.
		Assert.Equal((0, 0, ""), (good.ID, region.RegionIDSaved, region.RegionURL));
		// Setting the field directly stands in for typing into the inspector.
		good.ResumeID = 12; // typed into Resume ID
		Click("Apply Resume ID");
		Assert.Equal(12, good.ID);
	}
}
