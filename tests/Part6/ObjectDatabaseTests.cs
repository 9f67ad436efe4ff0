/*
 * Runs the editor menu item that rebuilds the object database. Each scene object, the database's
 * own included, gets an id that maps both ways, and after the lamp is destroyed a rebuild drops it
 * but keeps the chair's id.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class ObjectDatabaseTests
{
	[Fact]
	public void RebuildMenuGivesEachSceneObjectAStableId()
	{
		PlayMode.Reset();
		var chair = new GameObject("chair");
		var lamp = new GameObject("lamp");
		var db = new GameObject("db").AddComponent<SceneObjectDatabaseBaseInternal>();
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Tools/Debug/Rebuild Object DB"));

		ObjectDatabase data = db.Database;
		Assert.Equal(3, data.IDs.Count);
		string chairId = data[chair];
		Assert.NotEqual(System.Guid.Empty.ToString("D"), chairId);
		Assert.Same(lamp, data[data[lamp]]);
		Assert.True(data.ContainsId(chairId));

		Object.DestroyImmediate(lamp);
		UnityEditor.StandIn.Menu.Run("Space/Tools/Debug/Rebuild Object DB");
		Assert.Equal(2, data.IDs.Count);
		Assert.Equal(chairId, data[chair]);   // kept across rebuilds
		Assert.Null(data["no-such-id"]);
	}
}
