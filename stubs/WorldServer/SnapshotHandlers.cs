// Photos uploaded from the photo window; a photo shared to the library joins the user's album (<UserImages> in <Album>).
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // POST snapshot/save/ (authplayerid, sessionid, tick, hash, savetodb, title, fileuploaded) -> Response
        [Route("snapshot/save")]
        static Reply SaveSnapshot(Call call)
        {
            User user = world.Sessions.TryGetValue(call["sessionid"], out var u) && u.PlayerID.ToString() == call["authplayerid"] ? u : null;
            if (user == null) return Generic(-1, "Not logged in.");
            if (call["fileuploaded"] == "") return Generic(0, "No picture.");
            if (call["savetodb"] == "1")
                Album.Add(new XElement("UserImages", new XAttribute("Id", Album.Elements("UserImages").Select(i => (int)i.Attribute("Id")).DefaultIfEmpty(0).Max() + 1),
                    new XAttribute("Owner", user.PlayerID), new XAttribute("Name", call["title"]), new XAttribute("Thumburl", ""), new XAttribute("Url", "")));
            return Generic(1, "Picture saved.");
        }
    }
}
