/*
 * Maps the base, base-m3u and base-xspf attributes of a tunein XML element onto string properties
 * for XmlSerializer to read or write.
 */
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace

namespace ValviVik.Teldevik.Network.WebService.Shoutcast
{
    //!
    //! @cond Documentation
    [XmlRootAttribute(ElementName = "tunein")]
	public class TuneIn
	{
		[XmlAttribute(AttributeName = "base")]
		public string Base { get; set; }

		[XmlAttribute(AttributeName = "base-m3u")]
		public string Basem3u { get; set; }

        [XmlAttribute(AttributeName = "base-xspf")]
		public string Basexspf { get; set; }
	}
    //! @endcond
}
