// Part of the game server's plain stand-in: the Auction calls.
using System;
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // POST auction/list/ (mode allauctions|mybids|myauctions, search, pagesize, page) -> AuctionList; MyBid is the user's highest bid.
        [Route("auction/list")]
        static Reply AuctionList(Call call)
        {
            User user = SessionUser(call);
            uint me = user != null ? user.PlayerID : 0;
            var auctions = world.Data.Element("Auctions");
            var bids = auctions.Elements("Bid");
            int MyBid(XElement a) => bids.Where(b => (int)b.Attribute("AuctionID") == (int)a.Attribute("ID") && (uint)b.Attribute("PlayerID") == me)
                .Select(b => (int)b.Attribute("Amount")).DefaultIfEmpty(0).Max();
            var list = auctions.Elements("Auction").Where(a => call["mode"] == "mybids" ? MyBid(a) > 0
                : call["mode"] == "myauctions" ? (uint)a.Attribute("OwnerID") == me : true);
            string search = call["search"].ToLowerInvariant();
            if (search != "") list = list.Where(a => ((string)a.Attribute("Name")).ToLowerInvariant().Contains(search) || ((string)a.Attribute("Category")).ToLowerInvariant().Contains(search));
            int size = call.Int("pagesize");
            if (size > 0) list = list.Skip(call.Int("page") * size).Take(size);
            return Reply.Xml(new XElement("AuctionList", list.Select(a => new XElement("AuctionInfo",
                new[] { "ID", "OwnerID", "Name", "Category", "Preview", "Credits", "Mios" }.Select(n => new XElement(n, (string)a.Attribute(n) ?? "0")),
                new XElement("MyBid", MyBid(a)),
                new XElement("TimeLeft", (int)a.Attribute("EndsIn"))))));
        }
    }
}
