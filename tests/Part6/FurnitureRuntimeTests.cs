/*
 * Exercises RoomFurnitureBaseInternal's save and restore: a furniture piece with a Note component
 * is placed, serialised, changed, restored from the saved dictionary and then disposed. A second
 * test checks that a script under a furniture piece stays disabled until the furniture has a
 * LocalID.
 */
using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A room's furniture as the room saves and restores it: its id from the scene's object database, its serialised
// transform and saved data read back by SetFromNetwork, placement on a hit surface, change detection and disposal.
[Collection("PlayMode")]
public class FurnitureRuntimeTests
{
	/// <summary>
	/// The export and apply hooks copy Text through the furniture's SavedData under the key text,
	/// which is how saved component data makes the round trip here.
	/// </summary>
	public class Note : ServerExternalObject
	{
		public string Text;
		public override void onExtenalObjecParsExport() => GetComponent<RoomFurnitureBaseInternal>().SavedData["text"] = Text;
		public override void onExtenalObjecParsApply() => Text = GetComponent<RoomFurnitureBaseInternal>().SavedData["text"];
	}

	[Fact]
	public void SavedFurnitureIsRestoredFromItsSerialisedForm()
	{
		PlayMode.Reset();
		var sofa = new GameObject("sofa");
		var db = new GameObject("Object DB").AddComponent<SceneObjectDatabaseBaseInternal>();
		db.Rebuild();
		WorldManager.sceneVersion++;   // the scene that holds the database has loaded
		var furniture = sofa.AddComponent<RoomFurnitureBaseInternal>();
		Assert.Equal(db.Database[sofa] ?? "none", furniture.LocalID);
		furniture.PlaceOnFloor = true;
		var note = sofa.AddComponent<Note>();
		note.Text = "welcome";
		furniture.PlaceFromRules(new RaycastHit { point = new Vector3(1, 0, 2), normal = Vector3.up }, null);
		furniture.transform.localScale = new Vector3(2, 2, 2);

		Dictionary<object, object> saved = furniture.Serialise();
		// Right after Serialise nothing counts as changed, so the snapshot is the baseline that
		// HasChanged compares against.
		Assert.False(furniture.HasChanged());
		furniture.transform.position = new Vector3(5, 5, 5);
		furniture.transform.localScale = Vector3.one;
		note.Text = "changed";
		Assert.True(furniture.HasChanged());

		// Restores the snapshot: position (1,0,2) from the placement, scale 2 and, through the
		// apply hook, the text welcome.
		furniture.SetFromNetwork(saved);
		Assert.Equal((new Vector3(1, 0, 2), new Vector3(2, 2, 2), "welcome"), (furniture.transform.position, furniture.transform.localScale, note.Text));
		furniture.Disposal();
		// The destroyed object only compares equal to null once a frame has passed.
		PlayMode.Frame();
		Assert.True(sofa == null);
	}

	[Fact]
	public void ScriptsWaitForTheNetworkIdOfFurnitureOutsideTheDatabase()
	{
		PlayMode.Reset();
		new GameObject("Object DB").AddComponent<SceneObjectDatabaseBaseInternal>();
		WorldManager.sceneVersion++;
		var lamp = new GameObject("lamp");
		var script = new GameObject("script").AddComponent<ScriptingRuntimeBaseInternal>();
		script.transform.SetParent(lamp.transform);
		var furniture = lamp.AddComponent<RoomFurnitureBaseInternal>();
		Assert.False(script.enabled);
		furniture.LocalID = System.Guid.NewGuid().ToString("N");
		Assert.True(script.enabled);
	}
}
