// Messages and posts: mail (with an item and its price), album comments, abuse reports, support issues, jukebox queues and
// auction listings, kept in world.Data (<Mail>, <Album>, <Reports>, <Issues>, <Jukebox>, <Auctions>).
using System;
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static int NextId(XElement list, string name, string key = "ID") => list.Elements(name).Select(e => (int?)e.Attribute(key) ?? 0).DefaultIfEmpty(0).Max() + 1;

        static XElement DataList(string name)
        {
            if (world.Data.Element(name) == null) world.Data.Add(new XElement(name));
            return world.Data.Element(name);
        }

        static Reply PostMail(Call call, XElement attachment, out bool sent)
        {
            sent = false;
            User user = SessionUser(call);
            uint to = (uint)call.Int("to");
            if (user == null || user.IsGuest != 0) return Generic(0, "Please register to send mail.");
            if (world.Users.All(u => u.PlayerID != to) || to == user.PlayerID) return Generic(0, "No such user.");
            if (call["content"].Trim() == "") return Generic(0, "The mail is empty.");
            XElement mail = DataList("Mail");
            mail.Add(new XElement("MailMessage", new XAttribute("ID", NextId(mail, "MailMessage")), new XAttribute("ToUserID", to), new XAttribute("FromUserID", user.PlayerID),
                new XAttribute("Content", call["content"]), new XAttribute("Time", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm")), new XAttribute("Status", "send_unread"),
                new XAttribute("Type", call["type"] != "" ? call["type"] : "genericmessage"), attachment));
            sent = true;
            return Generic(1, "Mail sent");
        }

        // POST mail/send/ (to, content, type) -> Response
        [Route("mail/send")]
        static Reply SendMail(Call call) => PostMail(call, null, out _);

        // POST mail/send/item/ (to, item: PlayerGameItemID, mios, credits, content) -> Response; the item leaves the sender's inventory into the mail.
        [Route("mail/send/item")]
        static Reply SendMailWithItem(Call call)
        {
            User user = SessionUser(call);
            XElement item = user == null ? null : Inventory(user).FirstOrDefault(i => (int)i.Attribute("PlayerGameItemID") == call.Int("item"));
            if (item == null) return Generic(0, "The item is not in your inventory.");
            if (call.Int("mios") < 0 || call.Int("credits") < 0) return Generic(0, "The price can't be negative.");
            Reply reply = PostMail(call, new XElement("Attachment", new XAttribute("Mios", call.Int("mios")), new XAttribute("Credits", call.Int("credits")), new XElement(item)), out bool sent);
            if (sent) Inventory(user).Remove(item);
            return reply;
        }

        // POST album/comment/ (to, content, image) -> Response
        [Route("album/comment")]
        static Reply CommentImage(Call call)
        {
            User user = SessionUser(call);
            if (user == null || Album.Elements("UserImages").All(i => (int)i.Attribute("Id") != call.Int("image"))) return Generic(0, "No such image.");
            if (call["content"].Trim() == "") return Generic(0, "The comment is empty.");
            Album.Add(new XElement("Comment", new XAttribute("ID", NextId(Album, "Comment")), new XAttribute("Image", call.Int("image")), new XAttribute("Content", call["content"].Trim()),
                new XAttribute("FromUserName", user.Name), new XAttribute("FromUserID", user.PlayerID), new XAttribute("ToUserID", call.Int("to")),
                new XAttribute("Time", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm"))));
            return Generic(1, "Comment sent");
        }

        // POST abuse/report/ (category report|kick, id, reason) -> ReportAbuseResponse; a kick is granted to grid admins and the owner of the region the user is in.
        [Route("abuse/report")]
        static Reply ReportAbuse(Call call)
        {
            User user = SessionUser(call), target = UserById(call);
            if (user == null || target == null) return Reply.Xml(new XElement("ReportAbuseResponse", new XElement("iskick", 0), new XElement("message", "No such user.")));
            DataList("Reports").Add(new XElement("Report", new XAttribute("From", user.PlayerID), new XAttribute("About", target.PlayerID), new XAttribute("Category", call["category"]), call["reason"]));
            bool kick = call["category"] == "kick" && (user.Admin == 1 || (world.Regions.TryGetValue(target.LastVisited, out XElement r) && (uint)r.Attribute("OwnerID") == user.PlayerID));
            return Reply.Xml(new XElement("ReportAbuseResponse", new XElement("iskick", kick ? 1 : 0),
                new XElement("message", kick ? target.Name + " will be kicked out." : call["category"] == "kick" ? "Only the room's owner can kick; your report was sent." : "Thank you, your report was sent.")));
        }

        // POST support/issue/ (title, description) -> Response
        [Route("support/issue")]
        static Reply PostIssue(Call call)
        {
            User user = SessionUser(call);
            if (user == null || call["title"].Trim() == "") return Generic(0, "Please give a title.");
            DataList("Issues").Add(new XElement("Issue", new XAttribute("From", user.PlayerID), new XAttribute("Title", call["title"]), call["description"]));
            return Generic(1, "Request received");
        }

        // POST jukebox/playlist/save/ (id, tracks: library track IDs in order, category) -> Response; the user's queue of that category.
        [Route("jukebox/playlist/save")]
        static Reply SavePlaylist(Call call)
        {
            User user = SessionUser(call);
            if (user == null) return Generic(0, "Not logged in.");
            XElement box = world.Data.Element("Jukebox");
            var known = box.Descendants("PlayInfo").GroupBy(t => (string)t.Attribute("Id")).ToDictionary(g => g.Key, g => g.First());
            var ids = call["tracks"].Split(',', StringSplitOptions.RemoveEmptyEntries);
            if (ids.Any(id => !known.ContainsKey(id))) return Generic(0, "No such track.");
            XElement list = box.Elements("Playlist").FirstOrDefault(p => (uint)p.Attribute("PlayerID") == user.PlayerID && (string)p.Attribute("Category") == call["category"]);
            if (list == null) box.Add(list = new XElement("Playlist", new XAttribute("ID", NextId(box, "Playlist")), new XAttribute("PlayerID", user.PlayerID), new XAttribute("Category", call["category"])));
            list.ReplaceNodes(ids.Select(id => new XElement(known[id])));
            return Generic(1, "Playlist saved");
        }

        // POST auction/post/ (item, mios, credits, duration: seconds, name) -> Response; one price above 0, the item leaves the inventory.
        [Route("auction/post")]
        static Reply PostAuction(Call call)
        {
            User user = SessionUser(call);
            XElement item = user == null ? null : Inventory(user).FirstOrDefault(i => (int)i.Attribute("PlayerGameItemID") == call.Int("item"));
            if (item == null) return Generic(0, "The item is not in your inventory.");
            if ((call.Int("mios") > 0) == (call.Int("credits") > 0) || call.Int("mios") < 0 || call.Int("credits") < 0 || call.Int("duration") <= 0) return Generic(0, "Invalid price or duration.");
            XElement auctions = world.Data.Element("Auctions");
            auctions.Add(new XElement("Auction", new XAttribute("ID", NextId(auctions, "Auction")), new XAttribute("OwnerID", user.PlayerID),
                new XAttribute("Name", call["name"] != "" ? call["name"] : (string)item.Attribute("Name")), new XAttribute("Category", (string)item.Attribute("Category") ?? ""),
                new XAttribute("Preview", (string)item.Attribute("Icon") ?? ""), new XAttribute("Credits", call.Int("credits")), new XAttribute("Mios", call.Int("mios")),
                new XAttribute("EndsIn", call.Int("duration")), new XElement(item)));
            Inventory(user).Remove(item);
            return Generic(1, "Auction added");
        }
    }
}
