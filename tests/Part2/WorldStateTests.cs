/*
 * Loads two regions by ID and waits until the world manager has each one and is no longer loading.
 * Its answers are then compared with the host's region data; a second test finds the local player
 * without registering it.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The world manager's answers about where the player is: the region the world loaded (name, owner, share link) and
// the local player found by its scene name.
[Collection("PlayMode")]
public class WorldStateTests
{
	[Fact]
	public void RegionQueriesFollowTheRegionTheWorldLoaded()
	{
		UIHost.LogIn();
		int loads = 0;
		System.Action counted = () => loads++;
		// The handler fires once per finished load: 1 after region 22 and 2 after region 23.
		WorldManager.AddObjectLoadedHandler(counted);
		WorldManager.SetCurrentBackgroundById(22, 0, false);
		PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == 22 && !WorldManager.LoadingInProgress, 600);
		// Region 22's owner 1001 gives IsRegionOwner true, while region 23's owner 1002 gives
		// false.
		Assert.Equal(("Garden", 1001u, true), (WorldManager.GetRegionName(), WorldManager.GetOwnerId(), WorldManager.IsRegionOwner()));
		Assert.Equal(Host.Server + "/locations/22", WorldManager.GetRegionUrl());

		Assert.Equal(1, loads);
		var db = new GameObject("Object DB").AddComponent<SceneObjectDatabaseBaseInternal>();   // the scene's own database

		WorldManager.SetCurrentBackgroundById(23, 0, false);
		PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == 23 && !WorldManager.LoadingInProgress, 600);
		Assert.Equal(("Guest Loft", 1002u, false), (WorldManager.GetRegionName(), WorldManager.GetOwnerId(), WorldManager.IsRegionOwner()));
		Assert.Equal(Host.Server + "/locations/23", WorldManager.GetRegionUrl());
		// With a scene database present, GetDatabase returns that component's database.
		Assert.Same(db.Database, WorldManager.GetDatabase());
		WorldManager.RemoveObjectLoadedHandler(counted);
		Assert.Equal(2, loads);
	}

	[Fact]
	public void LocalPlayerIsFoundByItsSceneName()
	{
		PlayMode.Reset();
		var player = new GameObject("PlayerChar");
		var avatar = new GameObject("Body").AddComponent<AvatarComponentBaseInternal>();
		avatar.transform.SetParent(player.transform);
		// The avatar sits on a child named Body and RegisterPlayer is never called; the PlayerChar
		// name alone is enough.
		Assert.Same(avatar, WorldManager.GetLocalPlayer());
		Assert.Same(avatar, WorldManager.GetLocalAvatar());
	}
}
