/*
 * Draws inspectors and checks two custom drawers: a comment attribute that draws an info box above
 * its field, and a network ID field shown as a read-only label with a New button that writes a
 * fresh ID.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class InspectorDrawerTests
{
	// A scene component holding a room switch, as a room's setup would.
	public class RoomSwitch : MonoBehaviour
	{
		public RoomSettingBaseInternal Setting = new RoomSettingBaseInternal();
	}

	[Fact]
	public void CommentDrawsAnInfoBoxAboveItsField()
	{
		PlayMode.Reset();
		var control = new GameObject("Cluster").AddComponent<DynamicLoadingControlBaseInternal>();
		var inspector = Editor.CreateEditor(control);

		GuiInput.RunPass(() => inspector.OnInspectorGUI());

		var box = GUI.Drawn.Single(c => c.Text.StartsWith("Priority - Higher is higher priority."));
		Assert.Equal(40f, box.Rect.height);
		var field = GUI.Drawn.First(c => c.Text == "Priority Offset");
		Assert.True(field.Rect.y >= box.Rect.yMax);
		Assert.Contains(GUI.Drawn, c => c.Text.StartsWith("If true, will only be downloaded"));
	}

	[Fact]
	public void NetworkGuidIsReadOnlyAndNewFillsAFreshGuid()
	{
		PlayMode.Reset();
		var room = new GameObject("Room").AddComponent<RoomSwitch>();
		string first = room.Setting.ID;
		var inspector = Editor.CreateEditor(room);
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		// Clicking the Setting foldout expands it so its ID row is drawn on the next pass.
		Assert.True(GuiInput.ClickButton("Setting"));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.Contains(GUI.Drawn, c => c.Kind == "Label" && c.Text == "ID: " + first);
		Assert.DoesNotContain(GUI.Drawn, c => c.Kind == "TextField" && c.Text == first);

		Assert.True(GuiInput.ClickButton("New"));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		// The New button changes the serialized property, which reaches the component only after
		// ApplyModifiedProperties.
		inspector.serializedObject.ApplyModifiedProperties();
		Assert.NotEqual(first, room.Setting.ID);
		// The new ID is 32 lowercase hex digits, as a GUID without dashes.
		Assert.Matches("^[0-9a-f]{32}$", room.Setting.ID);
	}
}
