/*
 * Bundle builds an inventory item from a GameItem whose Data is a single bundle group naming one
 * item id, so two bundles differ only by that id. The test uses two bundles in turn and waits on
 * the bundle window's rows each time.
 */
using System.Linq;
using System.Xml;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Using a bundle item from the inventory opens the bundle window on the groups its XML data holds.
[Collection("PlayMode")]
public class InventoryBundleTests
{
	static PlayerInventoryItem Bundle(int id, string name, int itemId)
	{
		var data = new XmlDocument();
		// One group in Amount mode, with a mode value and amount of 1, listing only itemId.
		data.LoadXml("<Container><BundleGroups><BundleGroup><Mode>Amount</Mode><ModeValue>1</ModeValue><Amount>1</Amount><Items><Item><ItemID>" + itemId + "</ItemID></Item></Items></BundleGroup></BundleGroups></Container>");
		return ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryBundle", PlayerGameItemID = id, ItemID = 4700, Name = name, Data = data.DocumentElement });
	}

	[Fact]
	public void UsingABundleShowsItsOwnItemsInTheBundleWindow()
	{
		Host.Login();
		var Rows = Part2Ui.BundleWin();

		Bundle(801, "Hat Box", 44).Use();
		Assert.True(PlayMode.RunUntil(() => Rows().Length == 1, 300));
		Assert.Equal(("Hat Box", "Green Hat"), (UIManager.BundleWin.TitleTxt.text, Rows()[0]));
		Bundle(802, "Shirt Box", 42).Use();
		// Matching the whole sequence against one name checks that the second bundle replaced the
		// first bundle's row rather than adding to it.
		Assert.True(PlayMode.RunUntil(() => Rows().SequenceEqual(new[] { "Red Shirt" }), 300));
	}
}
