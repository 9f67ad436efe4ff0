/*
 * XML shape of a Countries root whose Country elements carry id, code and name attributes; the
 * array starts empty rather than null.
 */
using System;
using System.Xml.Serialization;

namespace ValviVik.Teldevik.Api.Model
{
	[Serializable]
	[XmlRoot("Countries")]
	public class Countries
	{
		[XmlElement("Country")]
		public CountryList[] CountryList = new CountryList[0];
	}

	[Serializable]
	public class CountryList
	{
		[XmlAttribute("id")]
		public int ID;

		[XmlAttribute("code")]
		public string Code;

		[XmlAttribute("name")]
		public string Name;
	}
}
