// A user's achievements for the profile's goals panel: every definition, with Awarded=1 where the user holds it.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // POST achievements/ (id) -> AchievementsResponse 
        [Route("achievements")]
        static Reply UserAchievements(Call call) =>
            Reply.Xml(new XElement("Achievements", Achievements.Elements("Achievement").Select(a => new XElement("Achievement",
                new[] { "ID", "Category", "Group", "Name", "Description", "Icon" }.Select(n => new XElement(n, (string)a.Attribute(n))),
                new XElement("Awarded", Achievements.Elements("Awarded").Any(e => (string)e.Attribute("Owner") == call["id"] && (string)e.Attribute("ID") == (string)a.Attribute("ID")) ? 1 : 0)))));
    }
}
