/*
 * Checks that the region response class maps the server's element names to its own properties, and
 * that its XML output reads back the same.
 */
using System.Xml;
using Xunit;

public class XmlResponseTests
{
	[Fact]
	public void ServerRegionAnswerIsReadByItsResponseClassAndWrittenBack()
	{
		var doc = new XmlDocument();
		doc.LoadXml("<LoadRegionResponse><BackgroundID>21</BackgroundID><BackgroundUrl>regions/21</BackgroundUrl>"
			+ "<RegionPort>9000</RegionPort><Name>Welcome Plaza</Name><OwnerID>1001</OwnerID></LoadRegionResponse>");
		// Element names differ from property names: BackgroundID becomes ID, BackgroundUrl becomes
		// URL, and RegionPort becomes ServerPort.
		Region region = Serialization.ConvertNode<Region>(doc.DocumentElement);
		Assert.Equal(21, region.ID);
		Assert.Equal("regions/21", region.URL);
		Assert.Equal(9000, region.ServerPort);
		Assert.Equal(1001u, region.OwnerID);

		string xml = Serialization.XMLSerialize(region);
		Assert.StartsWith("<LoadRegionResponse>", xml);
		Assert.Equal("Welcome Plaza", Serialization.ConvertNode<Region>(Load(xml)).Name);
	}

	static XmlNode Load(string xml)
	{
		var doc = new XmlDocument();
		doc.LoadXml(xml);
		return doc.DocumentElement;
	}
}
