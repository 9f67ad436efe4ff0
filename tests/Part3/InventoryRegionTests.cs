using System.Xml;
using App;
using Xunit;

// A region-template inventory item reads its background from the item's XML data; an empty container gives none.
public class InventoryRegionTests
{
	/// <summary>
	/// Builds the item through the factory from parsed XML; the cast throws if the type code maps
	/// to a different class.
	/// </summary>
	static InventoryRegion Item(string data)
	{
		var doc = new XmlDocument();
		doc.LoadXml(data);
		return (InventoryRegion)ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryRegion", PlayerGameItemID = 906, ItemID = 91, Name = "Beach Template", Data = doc.DocumentElement });
	}

	[Fact]
	public void RegionTemplateReadsItsBackgroundFromTheItemData()
	{
		Assert.Equal(12, Item("<Container><BackgroundID>12</BackgroundID></Container>").RegionData.BackgroundID);
		// A container without BackgroundID leaves RegionData null rather than giving a zero
		// background.
		Assert.Null(Item("<Container />").RegionData);
	}
}
