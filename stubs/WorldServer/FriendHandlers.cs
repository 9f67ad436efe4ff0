// Part of the game server's plain stand-in: the Friend calls.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // POST friends/requests/ -> FriendRequests: the requests sent to the user and not yet answered.
        [Route("friends/requests")]
        static Reply FriendRequests(Call call)
        {
            User user = SessionUser(call);
            return Reply.Xml(new XElement("FriendRequests", world.Data.Element("Friends").Elements("Request").Where(r => user != null && (uint)r.Attribute("To") == user.PlayerID)
                .Select(r => new XElement("FriendRequest", new XElement("ID", (uint)r.Attribute("From")), new XElement("RequestID", (int)r.Attribute("ID")),
                    new XElement("Name", NameOf((uint)r.Attribute("From"))), new XElement("PictureURL", ""), new XElement("Intimity", 0)))));
        }

        // POST friends/accept/ (request) -> Response; the request must be addressed to the user. Accepting makes them friends.
        [Route("friends/accept")]
        static Reply AcceptFriend(Call call) => AnswerFriend(call, true);

        [Route("friends/decline")]
        static Reply DeclineFriend(Call call) => AnswerFriend(call, false);

        static Reply AnswerFriend(Call call, bool accept)
        {
            User user = SessionUser(call);
            XElement friends = world.Data.Element("Friends");
            XElement request = friends.Elements("Request").FirstOrDefault(r => (int)r.Attribute("ID") == call.Int("request"));
            if (user == null || request == null || (uint)request.Attribute("To") != user.PlayerID)
                return Generic(0, "No such friend request");
            request.Remove();
            if (accept)
                friends.Add(new XElement("Friend", new XAttribute("A", user.PlayerID), new XAttribute("B", (string)request.Attribute("From")), new XAttribute("Intimity", 0)));
            return Generic(1, accept ? "Accepted" : "Declined");
        }
    }
}
