// Part of the game server's plain stand-in: the Session calls.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static string NameOf(uint id) => world.Users.FirstOrDefault(u => u.PlayerID == id)?.Name ?? "";

        // GET friends/list/ -> FriendList of the session's user.
        [Route("friends/list")]
        static Reply FriendList(Call call)
        {
            User user = SessionUser(call);
            var links = user == null ? Enumerable.Empty<XElement>() : world.Data.Element("Friends").Elements("Friend")
                .Where(f => (uint)f.Attribute("A") == user.PlayerID || (uint)f.Attribute("B") == user.PlayerID);
            return Reply.Xml(new XElement("FriendList", links.Select(f =>
            {
                uint other = (uint)f.Attribute("A") == user.PlayerID ? (uint)f.Attribute("B") : (uint)f.Attribute("A");
                return new XElement("Friend", new XElement("ID", other), new XElement("Name", NameOf(other)), new XElement("PictureURL", ""), new XElement("Intimity", (int?)f.Attribute("Intimity") ?? 0));
            })));
        }

        // GET mail/list/ -> Messages sent to the session's user.
        [Route("mail/list")]
        static Reply MailList(Call call)
        {
            User user = SessionUser(call);
            var mails = user == null ? Enumerable.Empty<XElement>() : world.Data.Elements("Mail").Elements("MailMessage").Where(m => (uint)m.Attribute("ToUserID") == user.PlayerID);
            return Reply.Xml(new XElement("Messages", mails.Select(m => new XElement("Message",
                new XElement("Content", (string)m.Attribute("Content") ?? ""),
                new XElement("FromUserName", NameOf((uint)m.Attribute("FromUserID"))), new XElement("FromUserID", (uint)m.Attribute("FromUserID")),
                new XElement("ToUserName", user.Name), new XElement("ToUserID", user.PlayerID), new XElement("ID", (int)m.Attribute("ID")),
                new XElement("Time", (string)m.Attribute("Time") ?? ""), new XElement("Status", (string)m.Attribute("Status") ?? "send_unread")))));
        }

        // POST signup/ (username, outfit, template) -> Response; a new guest whose password is empty.
        [Route("signup")]
        static Reply SignUp(Call call)
        {
            string name = call["username"];
            if (name.Length < 3 || world.Users.Any(u => string.Equals(u.Name, name, System.StringComparison.OrdinalIgnoreCase)))
                return Generic(0, "That name is taken.");
            int home = (int?)world.Grid.Attribute("Defaultbgid") ?? 0;
            world.Users.Add(new User { Name = name, Password = "", Title = "", PlayerID = world.Users.Max(u => u.PlayerID) + 1, IsGuest = 1, LastVisited = home, Home = home });
            return Generic(1, "Signed up");
        }

        // POST account/upgrade/ (username, password, email, subscribe) -> Response; the session's guest gets a name and password.
        [Route("account/upgrade")]
        static Reply UpgradeAccount(Call call)
        {
            User user = SessionUser(call);
            if (user == null || user.IsGuest == 0) return Generic(0, "Only a guest can register.");
            if (string.IsNullOrEmpty(call["password"]) || !call["email"].Contains("@")) return Generic(0, "A password and an email are needed.");
            if (world.Users.Any(u => u != user && string.Equals(u.Name, call["username"], System.StringComparison.OrdinalIgnoreCase)))
                return Generic(0, "That name is taken.");
            user.Name = call["username"];
            user.Password = call["password"];
            user.IsGuest = 0;
            return Generic(1, "Registered");
        }

        // POST friends/teleport/ (friend, background, x, y, z) -> Response; only to a friend.
        [Route("friends/teleport")]
        static Reply TeleportInvite(Call call)
        {
            User user = SessionUser(call);
            uint friend = (uint)call.Int("friend");
            bool isFriend = user != null && world.Data.Element("Friends").Elements("Friend").Any(f =>
                (uint)f.Attribute("A") == user.PlayerID && (uint)f.Attribute("B") == friend || (uint)f.Attribute("B") == user.PlayerID && (uint)f.Attribute("A") == friend);
            if (!isFriend) return Generic(0, "Not a friend.");
            world.Data.Element("Friends").Add(new XElement("Teleport", new XAttribute("From", user.PlayerID), new XAttribute("To", friend),
                new XAttribute("Background", call.Int("background")), new XAttribute("X", call["x"]), new XAttribute("Y", call["y"]), new XAttribute("Z", call["z"])));
            return Generic(1, "Invitation sent");
        }
    }
}
