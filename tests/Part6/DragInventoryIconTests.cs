using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

// Dragging an inventory tile: the drag shows an icon of the item on the canvas; let go over the world (no hotbar slot
// took it), an item that can't be dropped there says so, and furniture is left alone.
[Collection("PlayMode")]
public class DragInventoryIconTests
{
	[Fact]
	public void DraggedTileShowsItsIconAndAWorldDropIsRefusedForAnInertItem()
	{
		PlayMode.Reset();
		DropInvItemBaseInternal.InventoryDropConsumedFrame = -1;   // a fresh start: no hotbar slot took a drop yet
		var canvas = new GameObject("Canvas").AddComponent<Canvas>();
		var tile = Object.Instantiate(UIHost.Make(typeof(InventoryItemBaseInternal)), canvas.transform).GetComponent<InventoryItemBaseInternal>();
		var drag = tile.gameObject.AddComponent<DragInvItemBaseInternal>();
		PlayerInventoryItem Item(string type) => ItemFactory.ItemInstanceFromXML(new GameItem<System.Xml.XmlNode, System.Xml.XmlNode> { TypeCode = type, Name = type, PlayerGameItemID = 1 });
		var log = new List<string>();
		Application.LogCallback keep = (m, s, t) => log.Add(m);
		Application.logMessageReceived += keep;
		// Furniture first: its world drop posts nothing, while the inert item must post the
		// refusal, so the log holds exactly one.
		foreach (string type in new[] { "InventoryFurniture", "InventoryInert" })
		{
			tile.ItemInfo = Item(type);
			var pointer = new PointerEventData(EventSystem.current) { position = new Vector2(40, 30) };
			drag.OnBeginDrag(pointer);
			drag.OnDrag(pointer);
			// The drag icon is the canvas's last child and shows the same item as the tile.
			InventoryItemBaseInternal icon = canvas.transform.GetChild(canvas.transform.childCount - 1).GetComponent<InventoryItemBaseInternal>();
			Assert.Same(tile.ItemInfo, icon.ItemInfo);
			// A frame passes between the drag and the release, as in real use.
			PlayMode.Frame();
			drag.OnEndDrag(pointer);
			// A destroyed object only compares equal to null once its frame has ended, so a frame
			// runs before the check.
			PlayMode.Frame();
			Assert.True(icon == null);
		}
		Application.logMessageReceived -= keep;
		Assert.Single(log, m => m.Contains("You cannot drop that here"));
	}
}
