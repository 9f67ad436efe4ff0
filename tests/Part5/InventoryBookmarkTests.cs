using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class InventoryBookmarkTests
{
	[Fact]
	public void ABoughtBookmarkTeleportsBackToWhereItWasMade()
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
		PlayMode.RunUntil(() => Session.Inventory.Count > before, 300);
		bool refreshed = false;
		Session.Inventory.Refresh(() => refreshed = true);
		PlayMode.RunUntil(() => refreshed, 300);
		player.transform.position = Vector3.zero;
		Session.Inventory.OfType<InventoryBookmark>().Last().Use();
		Assert.Equal(new Vector3(5, 0, 7), player.transform.position);
	}
}
