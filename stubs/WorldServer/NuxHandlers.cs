// New-user-experience milestones the client reports (<Nux User="" Event=""/> kept in data.xml, once per user).
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // POST nux/event/ (event) -> Response
        [Route("nux/event")]
        static Reply NuxEvent(Call call)
        {
            User user = SessionUser(call);
            if (user == null || call["event"] == "") return Generic(0, "Not logged in.");
            if (!world.Data.Elements("Nux").Any(n => (uint)n.Attribute("User") == user.PlayerID && (string)n.Attribute("Event") == call["event"]))
                world.Data.Add(new XElement("Nux", new XAttribute("User", user.PlayerID), new XAttribute("Event", call["event"])));
            return Generic(1, "Milestone recorded");
        }
    }
}
