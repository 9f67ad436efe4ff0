// Part of the game server's plain stand-in: the Jukebox calls.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // POST jukebox/playlist/ (category) -> PlayerPlaylist: the user's queued tracks of that category.
        [Route("jukebox/playlist")]
        static Reply JukeboxPlaylist(Call call)
        {
            User user = SessionUser(call);
            XElement list = user == null ? null : world.Data.Element("Jukebox").Elements("Playlist")
                .FirstOrDefault(p => (uint)p.Attribute("PlayerID") == user.PlayerID && (string)p.Attribute("Category") == call["category"]);
            return Reply.Xml(new XElement("PlayerPlaylist",
                new XElement("Id", (string)list?.Attribute("ID") ?? "0"),
                new XElement("PlayerId", user?.PlayerID ?? 0),
                new XElement("PlayerName", user?.Name ?? ""),
                list?.Elements("PlayInfo").Select(t => new XElement("PlayInfo",
                    new[] { "Id", "Name", "Brand", "Path", "Duration" }.Select(n => new XElement(n, (string)t.Attribute(n) ?? ""))))));
        }

        // POST jukebox/vote/ (history, vote) -> Response; one vote per user and track, the last one counts.
        [Route("jukebox/vote")]
        static Reply JukeboxVote(Call call)
        {
            User user = SessionUser(call);
            if (user == null || call.Int("history") <= 0) return Generic(0, "Cannot vote");
            XElement box = world.Data.Element("Jukebox");
            box.Elements("Vote").Where(v => (int)v.Attribute("History") == call.Int("history") && (uint)v.Attribute("PlayerID") == user.PlayerID).Remove();
            box.Add(new XElement("Vote", new XAttribute("History", call.Int("history")), new XAttribute("PlayerID", user.PlayerID), new XAttribute("Type", call.Int("vote"))));
            return Generic(1, "Voted");
        }
    }
}
