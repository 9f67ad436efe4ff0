// Web pages in the client's simple markup (DynUI), shown by in-world browser surfaces.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // GET page?name= -> the stored page's markup.
        [Route("page")]
        static Reply WebPage(Call call) =>
            world.Data.Elements("WebPages").Elements("Page").FirstOrDefault(p => (string)p.Attribute("Name") == call["name"]) is XElement p
                ? Reply.Xml(p.Elements().First()) : Reply.NotFound("page " + call["name"]);
    }
}
