// Look-ups served from data.xml as stored (FAQ, suits, music library, activities, item patterns, client versions), search,
// auction bids, account links, mail deletion and game items.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static readonly Dictionary<uint, string> linkedAccounts = new Dictionary<uint, string>();

        static Reply Stored(string list, string key, string value, string name) =>
            world.Data.Elements(list).Elements().FirstOrDefault(e => (string)e.Attribute(key) == value) is XElement e
                ? Reply.Xml(new XElement(name, e.Elements())) : Reply.NotFound(name + " " + value);

        [Route("faq")]
        static Reply Faq(Call call) => Reply.Xml(new XElement(world.Data.Element("FAQ")));

        // POST suit/info/ (id) -> Suit
        [Route("suit/info")]
        static Reply SuitInfo(Call call) => Stored("Suits", "ID", call["id"], "Suit");

        // POST activity/info/ (id) -> ActivityInfo
        [Route("activity/info")]
        static Reply ActivityInfo(Call call) => Stored("Activities", "ID", call["id"], "ActivityInfo");

        // POST item/patterns/ (id) -> Patterns of a clothing item (none: empty).
        [Route("item/patterns")]
        static Reply ItemPatterns(Call call) =>
            Reply.Xml(new XElement("Patterns", world.Data.Elements("Patterns").Where(p => (string)p.Attribute("ItemID") == call["id"]).Elements("Pattern")));

        // POST version/check/ (version, platform) -> UpgradeInfo: required below the minimum version; UpgradeAvailable is the latest
        // version when the client's is below it, else 0.
        [Route("version/check")]
        static Reply VersionCheck(Call call)
        {
            XElement v = world.Data.Element("ClientVersion");
            int version = call.Int("version");
            return Reply.Xml(new XElement("UpgradeInfo", new XElement("UpgradeRequired", version < (int)v.Attribute("Minimum") ? 1 : 0),
                new XElement("UpgradeAvailable", version < (int)v.Attribute("Latest") ? (int)v.Attribute("Latest") : 0), new XElement("UpgradeUrl", (string)v.Attribute("Url"))));
        }

        // POST jukebox/library/ (category, search, count, offset) -> PlayLib
        [Route("jukebox/library")]
        static Reply JukeboxLibrary(Call call)
        {
            string search = call["search"].ToLowerInvariant();
            return Reply.Xml(new XElement("PlayLib", world.Data.Element("Jukebox").Elements("Library").Where(l => (string)l.Attribute("Category") == call["category"])
                .Elements("PlayInfo").Where(t => ((string)t.Attribute("Name")).ToLowerInvariant().Contains(search)).Skip(call.Int("offset")).Take(call.Int("count", 50))
                .Select(t => new XElement("PlayInfo", new[] { "Id", "Name", "Brand", "Path", "Duration" }.Select(n => new XElement(n, (string)t.Attribute(n) ?? ""))))));
        }

        // POST auction/bid/ (id, bid) -> Response; a bid must beat the price and the highest bid, and not be on one's own auction.
        [Route("auction/bid")]
        static Reply AuctionBid(Call call)
        {
            User user = SessionUser(call);
            XElement auctions = world.Data.Element("Auctions");
            XElement a = auctions.Elements("Auction").FirstOrDefault(e => (int)e.Attribute("ID") == call.Int("id"));
            if (user == null || a == null) return Generic(0, "No such auction.");
            if ((uint)a.Attribute("OwnerID") == user.PlayerID) return Generic(0, "This is your own auction.");
            int best = auctions.Elements("Bid").Where(b => (int)b.Attribute("AuctionID") == call.Int("id")).Select(b => (int)b.Attribute("Amount"))
                .DefaultIfEmpty(System.Math.Max((int)a.Attribute("Credits"), (int)a.Attribute("Mios"))).Max();
            if (call.Int("bid") <= best) return Generic(0, "The bid must be higher than " + best + ".");
            auctions.Add(new XElement("Bid", new XAttribute("AuctionID", call.Int("id")), new XAttribute("PlayerID", user.PlayerID), new XAttribute("Amount", call.Int("bid"))));
            return Generic(1, "Bid placed");
        }

        // POST search/ (categories, search, offsets "Type:n,...") -> SearchResult: up to 10 of each asked type (none asked: all) from its offset (-1: skipped).
        [Route("search")]
        static Reply Search(Call call)
        {
            string text = call["search"].ToLowerInvariant();
            var offsets = call["offsets"].Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(o => o.Split(':')).ToDictionary(o => o[0], o => int.Parse(o[1]));
            var found = new List<XElement>();
            void Add(string type, IEnumerable<(int id, string name)> all)
            {
                if (call["categories"] != "" && !call["categories"].Split(',').Contains(type) || !offsets.TryGetValue(type, out int at) || at < 0) return;
                found.AddRange(all.Where(x => x.name.ToLowerInvariant().Contains(text)).Skip(at).Take(10)
                    .Select(x => new XElement("Data", new XElement("ID", x.id), new XElement("Type", type), new XElement("Name", x.name))));
            }
            Add("User", world.Users.Select(u => ((int)u.PlayerID, u.Name)));
            Add("Region", world.Regions.Values.Select(r => ((int)r.Attribute("ID"), (string)r.Attribute("Name"))));
            Add("Clothing", world.Data.Element("Shop").Elements("Item").Where(i => (string)i.Attribute("Category") == "Clothes").Select(i => ((int)i.Attribute("ItemID"), (string)i.Attribute("Name"))));
            Add("Others", world.Data.Element("Shop").Elements("Item").Where(i => (string)i.Attribute("Category") != "Clothes").Select(i => ((int)i.Attribute("ItemID"), (string)i.Attribute("Name"))));
            return Reply.Xml(new XElement("SearchResult", found));
        }

        // POST account/link/ (platform, userid, token) -> Response: links the logged-in account once.
        [Route("account/link")]
        static Reply LinkAccount(Call call)
        {
            User user = SessionUser(call);
            if (user == null) return Generic(0, "Not logged in.");
            if (call["userid"] == "" || call["token"] == "") return Generic(0, "The platform did not log in.");
            if (linkedAccounts.ContainsKey(user.PlayerID)) return Generic(0, "This account is linked already.");
            linkedAccounts[user.PlayerID] = call["platform"] + ":" + call["userid"];
            return Generic(1, "Account linked");
        }
    }
}
