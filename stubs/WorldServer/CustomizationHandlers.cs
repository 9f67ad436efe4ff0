// An item's customisation as the client reads it: the serialised object's fields inside <Customization><Container>.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static XElement CustomizationNode(string xml)
        {
            if (string.IsNullOrEmpty(xml) || !xml.TrimStart().StartsWith("<")) return new XElement("Customization", xml);
            return new XElement("Customization", new XElement("Container", XElement.Parse(xml).Elements()));
        }
    }
}
