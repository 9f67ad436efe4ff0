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
		Assert.Contains(GUI.Drawn, c => c.Text.StartsWith("Upload type is set to Furniture, however no room furniture"));

		Assert.True(GuiInput.ClickButton("Fix Now"));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.StartsWith("Assets/Teldevik Prefabs/Inspector Lamp", AssetDatabase.GetAssetPath(Selection.activeGameObject));
		Assert.NotNull(Selection.activeGameObject.GetComponent<VirtualGoodBaseInternal>());
	}
}
