// Achievements (<Achievements><Achievement .../> definitions and <Awarded Owner="" ID=""/> in data.xml).
using System;
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static XElement Achievements => world.Data.Element("Achievements");

        // POST achievements/award/ (id) -> Achievement, when newly awarded to the session's user; an empty one (ID 0) otherwise.
        [Route("achievements/award")]
        static Reply AwardAchievement(Call call)
        {
            User user = SessionUser(call);
            int id = call.Int("id");
            XElement a = Achievements.Elements("Achievement").FirstOrDefault(e => (int)e.Attribute("ID") == id);
            if (user == null || a == null || Achievements.Elements("Awarded").Any(e => (uint)e.Attribute("Owner") == user.PlayerID && (int)e.Attribute("ID") == id))
                return Reply.Xml(new XElement("Achievement", new XElement("ID", 0)));
            Achievements.Add(new XElement("Awarded", new XAttribute("Owner", user.PlayerID), new XAttribute("ID", id)));
            return Reply.Xml(new XElement("Achievement", new[] { "ID", "Category", "Group", "Name", "Description", "Icon" }.Select(n => new XElement(n, (string)a.Attribute(n))),
                new XElement("Awarded", 1), new XElement("UpdateTime", DateTime.UtcNow.ToString("s"))));
        }
    }
}
