// The world's event calendar (<Calendar><Event .../>) and the photo gallery's feed (<Gallery><Photo .../>) in data.xml.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // GET calendar/ -> CalendarData (items with summary, description, location, start/end dateTime)
        [Route("calendar")]
        static Reply Calendar(Call call) =>
            Reply.Xml(new XElement("CalendarData", new XElement("summary", "Events"), new XElement("items", world.Data.Element("Calendar").Elements("Event").Select(e => new XElement("Item",
                new XElement("id", (string)e.Attribute("ID")), new XElement("summary", (string)e.Attribute("Summary")),
                new XElement("description", (string)e.Attribute("Description")), new XElement("location", (string)e.Attribute("Location")),
                new XElement("start", new XElement("dateTime", (string)e.Attribute("Start"))), new XElement("end", new XElement("dateTime", (string)e.Attribute("End"))))))));

        // GET gallery/feed/ -> RootObject (items with title, description, media/m image URL)
        [Route("gallery/feed")]
        static Reply GalleryFeed(Call call) =>
            Reply.Xml(new XElement("RootObject", new XElement("title", "Gallery"), new XElement("items", world.Data.Element("Gallery").Elements("Photo").Select(p => new XElement("Item",
                new XElement("title", (string)p.Attribute("Title")), new XElement("description", (string)p.Attribute("Description")),
                new XElement("author", (string)p.Attribute("Author")), new XElement("media", new XElement("m", (string)p.Attribute("Url"))))))));
    }
}
