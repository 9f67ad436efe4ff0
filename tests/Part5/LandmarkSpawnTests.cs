using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// In the editor's play mode a scene's spawn landmark brings in the player prefab where it stands, once; other landmarks don't.
[Collection("PlayMode")]
public class LandmarkSpawnTests
{
	static LandmarkBehaviourBaseInternal Landmark(string name, Vector3 at, bool spawn)
	{
		var landmark = new GameObject(name).AddComponent<LandmarkBehaviourBaseInternal>();
		(landmark.transform.position, landmark.SpawnPoint) = (at, spawn);
		return landmark;
	}

	[Fact]
	public void TheSpawnLandmarkBringsThePlayerInOnce()
	{
		PlayMode.Reset();
		Resources.Register("Prefabs/PlayerChar", new GameObject("Player Prefab"));
		// A landmark that is not a spawn point must not bring in the player.
		Landmark("Shop", new Vector3(9, 0, 0), false);
		PlayMode.Run(1);
		Assert.Null(GameObject.Find("PlayerChar"));
		Landmark("Spawn", new Vector3(5, 0, 2), true);
		PlayMode.Run(1);
		// A second spawn landmark must not add a second player; the only one stays at the first
		// spawn's place.
		Landmark("Second Spawn", new Vector3(-3, 0, 0), true);
		PlayMode.Run(1);
		var players = Object.FindObjectsOfType<Transform>().Where(t => t.name == "PlayerChar").ToArray();
		Assert.Equal(new Vector3(5, 0, 2), Assert.Single(players).position);
	}
}
