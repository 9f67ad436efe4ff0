/*
 * Registers a player whose child avatar is marked as the player and places it at (5, 0, 7). It
 * then creates a bookmark and waits for the inventory to grow. Finally it moves the player to the
 * origin, uses the newest bookmark and checks that the player is back at the saved spot.
 */
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class InventoryBookmarkTests
{
	[Fact]
	public void ABoughtBookmarkShowsItsPlaceAndTeleportsBackAtOnce()
	{
		Host.Login();
		var player = new GameObject("Player");
		var avatar = new GameObject("Avatar");
		avatar.transform.SetParent(player.transform);
		avatar.AddComponent<AvatarComponentBaseInternal>().Player = true;
		WorldManager.RegisterPlayer(player);
		player.transform.position = new Vector3(5, 0, 7);
		int before = Session.Inventory.Count;
		InventoryBookmark.CreateBookmark();
		// The bookmark arrives on a later frame. Comparing with the count taken beforehand keeps
		// the test independent of whatever the inventory already held.
		PlayMode.RunUntil(() => Session.Inventory.Count > before, 300);
		var bookmark = Session.Inventory.OfType<InventoryBookmark>().Last();
		Assert.Equal("Teleport to a location in " + WorldManager.GetRegionName(), bookmark.Description);
		player.transform.position = Vector3.zero;
		bookmark.Use();
		Assert.Equal(new Vector3(5, 0, 7), player.transform.position);
	}
}
