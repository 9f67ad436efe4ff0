// Activities (the <Activities><Activity ID=""> of data.xml, as activity/info/ serves them): their settings and stored values
// (<Items><Group Key="user"><Item Key="">value</Item></Group></Items>; activity 999 is the scripts' persistence), starting
// (the Cost is paid in Mios), scores (kept in memory, the reward paid in Mios) and rankings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static readonly List<(int activity, uint user, float score, DateTime at)> scores = new List<(int, uint, float, DateTime)>();

        static XElement ActivityDef(Call call) => world.Data.Element("Activities")?.Elements("Activity").FirstOrDefault(a => (string)a.Attribute("ID") == call["id"]);

        static int ActivityInt(XElement a, string name) => (int?)a.Element(name) ?? 0;

        // POST activity/setting/ (id, parameter, value) -> Response
        [Route("activity/setting")]
        static Reply SetActivitySetting(Call call)
        {
            XElement a = ActivityDef(call);
            if (SessionUser(call) == null || a == null || call["parameter"] == "") return Generic(0, "No such activity.");
            if (a.Element("Settings") == null) a.Add(new XElement("Settings"));
            XElement s = a.Element("Settings").Elements("Setting").FirstOrDefault(e => (string)e.Element("Parameter") == call["parameter"]);
            if (s == null) a.Element("Settings").Add(s = new XElement("Setting", new XElement("Parameter", call["parameter"]), new XElement("Value")));
            s.SetElementValue("Value", call["value"]);
            return Generic(1, "Setting saved");
        }

        // POST activity/value/ (id, key, value) -> Response; the value is the user's.
        [Route("activity/value")]
        static Reply SetActivityValue(Call call)
        {
            User user = SessionUser(call);
            XElement a = ActivityDef(call);
            if (user == null || a == null || call["key"] == "") return Generic(0, "No such activity.");
            if (a.Element("Items") == null) a.Add(new XElement("Items"));
            XElement g = a.Element("Items").Elements("Group").FirstOrDefault(e => (string)e.Attribute("Key") == user.PlayerID.ToString());
            if (g == null) a.Element("Items").Add(g = new XElement("Group", new XAttribute("Key", user.PlayerID)));
            XElement item = g.Elements("Item").FirstOrDefault(e => (string)e.Attribute("Key") == call["key"]);
            if (item == null) g.Add(item = new XElement("Item", new XAttribute("Key", call["key"])));
            item.Value = call["value"];
            return Generic(1, "Value stored");
        }

        // POST activity/start/ (id) -> Response; the activity's Cost is paid in Mios.
        [Route("activity/start")]
        static Reply StartActivity(Call call)
        {
            User user = SessionUser(call);
            XElement a = ActivityDef(call);
            if (user == null || a == null) return Generic(0, "No such activity.");
            int cost = ActivityInt(a, "Cost");
            if (user.Mios < cost) return Generic(0, "You need " + cost + " Mios to play.");
            user.Mios -= cost;
            return Generic(1, "Started");
        }

        // POST activity/score/ (id, score 0..1, -1 = aborted, xp) -> ActivityRank; a score above 0 earns RewardBase + RewardBonus * score Mios.
        [Route("activity/score")]
        static Reply ActivityScore(Call call)
        {
            User user = SessionUser(call);
            XElement a = ActivityDef(call);
            float.TryParse(call["score"], NumberStyles.Float, CultureInfo.InvariantCulture, out float score);
            if (user != null && a != null && score >= 0)
            {
                scores.Add((call.Int("id"), user.PlayerID, score, DateTime.UtcNow));
                if (score > 0) user.Mios += ActivityInt(a, "RewardBase") + (int)Math.Floor(ActivityInt(a, "RewardBonus") * Math.Min(score, 1f));
                a.SetElementValue("CurrentXP", ActivityInt(a, "CurrentXP") + call.Int("xp"));
            }
            return ActivityRanking(call);
        }

        // POST activity/rank/ (id) -> ActivityRank: the best score of each user, today and of all time.
        [Route("activity/rank")]
        static Reply ActivityRanking(Call call)
        {
            User user = SessionUser(call);
            XElement a = ActivityDef(call);
            IEnumerable<XElement> Ranks(bool today, out XElement mine)
            {
                var best = scores.Where(s => s.activity == call.Int("id") && (!today || s.at.Date == DateTime.UtcNow.Date))
                    .GroupBy(s => s.user).Select(g => (user: g.Key, score: g.Max(s => s.score))).OrderByDescending(s => s.score).ToList();
                var rows = best.Select((s, i) => new XElement("Rank", new XElement("Number", i + 1), new XElement("Username", NameOf(s.user)),
                    new XElement("Points", s.score.ToString(CultureInfo.InvariantCulture)))).ToList();
                int me = user == null ? -1 : best.FindIndex(s => s.user == user.PlayerID);
                mine = me < 0 ? null : new XElement(rows[me]);
                return rows;
            }
            var todayRanks = Ranks(true, out XElement myToday);
            var allRanks = Ranks(false, out XElement myAll);
            if (myToday != null) myToday.Name = "MyRankToday";
            if (myAll != null) myAll.Name = "MyRankAllTime";
            return Reply.Xml(new XElement("ActivityRank", new XElement("Level", a == null ? 0 : ActivityInt(a, "Level")),
                new XElement("IsRanking", a != null && ActivityInt(a, "IsRanking") == 1 ? "true" : "false"),
                new XElement("RanksToday", todayRanks), myToday, new XElement("RanksAllTime", allRanks), myAll));
        }
    }
}
