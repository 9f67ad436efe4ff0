using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Clothing authoring in the editor: "Import Clothing" turns a model into a clothing item; its inspector's Prepare records where an attachment sits on its bone.
[Collection("PlayMode")]
public class ClothingAuthoringTests
{
	[Fact]
	public void ImportedHatIsPreparedAsAnAttachmentOnTheHeadBone()
	{
		PlayMode.Reset();
		AssetDatabase.CreateAsset(ScriptableObject.CreateInstance<CreatorSettings>(), "Assets/Editor Default Resources/Space Upload Settings.asset");
		var model = new GameObject("Sun Hat");
		GameObject.CreatePrimitive(PrimitiveType.Cube).transform.parent = model.transform;
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Quick Start/Import Clothing"));
		var window = EditorWindow.GetWindow<QuickClothingWindow>();
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		Assert.True(GuiInput.ClickButton("From GameObject"));
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		window.SourceModel = model; // dragged into the object field
		Assert.True(GuiInput.ClickButton("Create Item"));
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		window.Close();
		var item = Selection.activeGameObject.GetComponent<ClothingItemSettingsBaseInternal>();
		Assert.Equal((Gender.Female, 2), (item.Gender, item.Skeleton));

		item.InternalSettings = new ClothingItemInternalSettings(); // Unity's serializer fills [Serializable] fields
		item.ExtraSettings = new ClothingItemExtendedSettings { LevelOfDetail = new ClothingMultiLOD() };
		var head = new GameObject("Head").transform;
		head.position = new Vector3(0, 1.6f, 0);
		item.transform.position = new Vector3(0, 1.8f, 0);
		item.name = "Sun Hat";
		item.Attachment = true;
		item.AttachToThisBone = head;
		var inspector = Editor.CreateEditor(item);
		GuiInput.RunPass(inspector.OnInspectorGUI);
		Assert.True(GuiInput.ClickButton("Prepare"));
		GuiInput.RunPass(inspector.OnInspectorGUI);
		Assert.Equal("Head", item.InternalSettings.DoNotEditBonePath);
		Assert.Equal(0.2f, item.InternalSettings.DoNotEditOffsetPosition.y, 4);
		Assert.True(item.InternalSettings.HasPrepared);
	}
}
