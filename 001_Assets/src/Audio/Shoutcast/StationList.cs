/*
 * XML shapes for a Shoutcast directory's station and genre lists, mapped for XmlSerializer. The
 * stationlist and genrelist roots map to the two list classes, repeated child elements map to
 * lists, and the name, id and mt attributes map to properties.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace

namespace ValviVik.Teldevik.Network.WebService.Shoutcast
{
    //! @cond Documentation
    [XmlRootAttribute(ElementName = "stationlist")]
    public class StationList
    {
        [XmlElement(ElementName = "tunein")]
        public TuneIn TuneIn { get; set; }

        [XmlElement(ElementName = "station")]
        public List<Station> Stations { get; set; }
    }

    public class Station
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// A non-integer id attribute makes deserialization fail.
        /// </summary>
        [XmlAttribute(AttributeName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// The mt attribute is kept as its raw string.
        /// </summary>
        [XmlAttribute(AttributeName = "mt")]
        public string MediaType { get; set; }
    }

    [XmlRootAttribute(ElementName = "genrelist")]
    public class GenreList
    {
        [XmlElement(ElementName = "genre")]
        public List<Genre> Genres { get; set; }
    }

    public class Genre
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "id")]
        public int Id { get; set; }
    }
    //! @endcond
}
