using System.Linq;
using App;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

// The HUD's hotbar: slots restored from Session.HotBarItems; an inventory tile dropped on a slot is saved to the server.
[Collection("PlayMode")]
public class HotBarTests
{
	[Fact]
	public void RestoresSlotsAndDropSavesWithoutDuplicates()
	{
		UIHost.LogIn();
		// Slots saved as comma-separated item ids, with 0 for an empty slot: slot 0 is empty and
		// slot 1 holds item 503.
		Session.HotBarItems = "0,503";
		HotBarBaseInternal prefab = UIManager.Instance.MainUIPrefab.GetComponent<MainUIBaseInternal>().HotBar;
		prefab.OriginalItemObj = UIHost.Make(typeof(DropInvItemBaseInternal));   // the slot template in the HUD prefab
		prefab.OriginalItemObj.transform.SetParent(prefab.transform);
		HotBarBaseInternal bar = UIManager.MainUI.HotBar;
		bar.Show();
		DropInvItemBaseInternal[] slots = null;
		// Waits for all ten slots and for slot 1's item to be found in the inventory, up to 600
		// frames.
		PlayMode.RunUntil(() => (slots = bar.GetComponentsInChildren<DropInvItemBaseInternal>()).Length == 10 && slots[1].InventoryItem.ItemInfo != null, 600);
		Assert.Null(slots[0].InventoryItem.ItemInfo);
		Assert.Equal("Chest Key", slots[1].InventoryItem.ItemInfo.Name);

		var tile = Object.Instantiate(UIHost.Make(typeof(InventoryItemBaseInternal))).GetComponent<InventoryItemBaseInternal>();
		tile.Init(Session.Inventory.Find(i => i.PlayerItemID == 503));   // the key's tile in the inventory window, dropped on slot 1
		// The tile is dropped on slots[0] while the same item sits in slots[1].
		slots[0].OnDrop(new PointerEventData(EventSystem.current) { pointerDrag = tile.gameObject });
		PlayMode.RunUntil(() => Session.HotBarItems != "0,503", 600);
		// Every one of the ten slots is written as its id plus a comma, hence the trailing comma;
		// 503 now appears only in slot 0, not twice.
		Assert.Equal("503,0,0,0,0,0,0,0,0,0,", Session.HotBarItems);
		Assert.Equal("Chest Key,,,,,,,,,", string.Join(",", slots.Select(s => s.InventoryItem.ItemInfo?.Name)));
	}
}
