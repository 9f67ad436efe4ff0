using System.Xml;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A spawnable inventory item used from the inventory: it is spawned through the networked-object manager in front of the player, then cools down for 10 s.
[Collection("PlayMode")]
public class InventorySpawnableTests
{
	[Fact]
	public void SpawnGoesThroughTheNetworkedObjectManagerThenCoolsDown()
	{
		PlayMode.Reset();
		var player = new GameObject("PlayerChar");
		// The component is disabled so none of its per-frame updates run; the object only has to
		// exist under the name PlayerChar.
		player.AddComponent<AvatarComponentBaseInternal>().enabled = false;
		var item = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventorySpawnable", PlayerGameItemID = 905, ItemID = 90, Name = "Beach Ball" });
		Assert.IsType<InventorySpawnable>(item);
		PlayMode.Run(700);
		Assert.True(item.Usable);
		// Use starts the cooldown at once, so the item is unusable straight after.
		item.Use();
		Assert.False(item.Usable);
		Assert.NotNull(GameObject.Find("Networked Object Manager"));
		// 650 frames is enough for the cooldown to pass and the item to become usable again.
		PlayMode.Run(650);
		Assert.True(item.Usable);
	}
}
