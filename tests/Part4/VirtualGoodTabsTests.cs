using space.ValviVik;
using UnityEditor;
using UnityEditor.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The virtual good's inspector (Editor.CreateEditor + OnInspectorGUI): validation per tab with "Fix Now", and the tabs.
[Collection("PlayMode")]
public class VirtualGoodTabsTests
{
	[Fact]
	public void ASceneMarkedGenericIsFixedToRegionAndTheIconsTabCopiesTheBrandIcon()
	{
		PlayMode.Reset();
		Answers.Dialog = false;
		// Creates CreatorSettings.Stored so the default brand icon can be set on it.
		Menu.Run("Space/Upload Settings");
		CreatorSettings.Stored.DefaultBrandIcon = new Texture2D(8, 8);
		var go = new GameObject("Plaza");
		// Scene save settings make the object count as a scene, which the inspector wants typed as
		// Region.
		go.AddComponent<SceneSaveSettingsBaseInternal>();
		var good = go.AddComponent<VirtualGoodBaseInternal>();
		good.Description = new VirtualGoodDescription();   // Unity's serializer fills serializable fields
		var inspector = Editor.CreateEditor(good);
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		var fixes = GUI.Drawn.FindAll(c => c.Text == "Fix Now");
		Assert.Equal(2, fixes.Count);   // not a prefab; a scene that should be a Region
		Assert.Contains(GUI.Drawn, c => c.Text.Contains("should be 'Region'"));
		// The second "Fix Now" belongs to the scene warning.
		GuiInput.Click(fixes[1].Rect.center);
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.Equal(ContentType.Region, good.Type);
		// Once the type is Region, neither warning is drawn, the prefab one included.
		Assert.DoesNotContain(GUI.Drawn, c => c.Text == "Fix Now");

		// Each click is only handled on the GUI pass that follows it.
		Assert.True(GuiInput.ClickButton("Icons"));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.True(GuiInput.ClickButton("Copy"));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.Same(CreatorSettings.Stored.DefaultBrandIcon, good.BrandIcon);
	}
}
