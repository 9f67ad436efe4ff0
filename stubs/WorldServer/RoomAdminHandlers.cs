// Room administration: a room's settings (Name, Description, Access, MaxAvatars, Voip attributes of its <Region>) and its members
// (<Member ID="" Role=""/> children, Role as the client's MemberRole), changed in memory.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static readonly string[] AccessNames = { "Disabled", "Full", "FreeForall", "FriendsOnly", "ApprovedOnly" };
        static readonly string[] RoleNames = { "Invalid", "Blocked", "Request", "Normal", "Admin", "Owner" };

        static XElement RoomMember(XElement room, uint id) => room.Elements("Member").FirstOrDefault(m => (uint)m.Attribute("ID") == id);

        // The room of the call, if the session's user owns it or is one of its admins.
        static XElement AdministeredRoom(Call call, out User user)
        {
            user = SessionUser(call);
            if (user == null || !world.Regions.TryGetValue(call.Int("room"), out XElement room)) return null;
            return (uint)room.Attribute("OwnerID") == user.PlayerID || (string)RoomMember(room, user.PlayerID)?.Attribute("Role") == "Admin" ? room : null;
        }

        // POST room/info/update/ (room, name, description, access, spawnlimit, voip) -> Response; owner or admins, a name of 3 to 50 characters.
        [Route("room/info/update")]
        static Reply UpdateRoomInfo(Call call)
        {
            XElement room = AdministeredRoom(call, out _);
            if (room == null) return Generic(0, "You can't edit this room.");
            string name = call["name"].Trim();
            if (name.Length < 3 || name.Length > 50 || call.Int("access") < 2 || call.Int("access") > 4) return Generic(0, "Invalid room settings.");
            room.SetAttributeValue("Name", name);
            room.SetAttributeValue("Description", call["description"]);
            room.SetAttributeValue("Access", AccessNames[call.Int("access")]);
            room.SetAttributeValue("MaxAvatars", call.Int("spawnlimit"));
            room.SetAttributeValue("Voip", call.Int("voip"));
            return Generic(1, "Room saved");
        }

        // POST room/member/role/ (room, id, role) -> Response; a user may ask to join (Request, -1) himself, the owner and admins set roles.
        [Route("room/member/role")]
        static Reply SetRoomRole(Call call)
        {
            int role = call.Int("role", -3);
            User user = SessionUser(call);
            XElement room = AdministeredRoom(call, out _);
            bool applying = user != null && role == -1 && call.Int("id") == user.PlayerID && world.Regions.TryGetValue(call.Int("room"), out room);
            if (room == null || (!applying && (role < -2 || role > 1))) return Generic(0, "You can't change this member.");
            uint id = (uint)call.Int("id");
            if (id == (uint)room.Attribute("OwnerID") || world.Users.All(u => u.PlayerID != id)) return Generic(0, "No such member.");
            if (applying && RoomMember(room, id) != null) return Generic(0, "You have applied already.");
            XElement m = RoomMember(room, id);
            if (m == null) room.Add(m = new XElement("Member", new XAttribute("ID", id)));
            m.SetAttributeValue("Role", RoleNames[role + 3]);
            return Generic(1, "Role set");
        }

        // POST room/member/remove/ (room, id) -> Response; owner or admins.
        [Route("room/member/remove")]
        static Reply RemoveRoomMember(Call call)
        {
            XElement room = AdministeredRoom(call, out _);
            XElement m = room == null ? null : RoomMember(room, (uint)call.Int("id"));
            if (m == null) return Generic(0, "No such member.");
            m.Remove();
            return Generic(1, "Member removed");
        }

        // POST room/access/ (room, access: 0 disable, 1 enable, -1 delete) -> Response; only the owner, only his private room.
        [Route("room/access")]
        static Reply RoomAccess(Call call)
        {
            User user = SessionUser(call);
            if (user == null || !world.Regions.TryGetValue(call.Int("room"), out XElement room) || (uint)room.Attribute("OwnerID") != user.PlayerID || (string)room.Attribute("Room") != "1")
                return Generic(0, "Not your room.");
            int access = call.Int("access", -2);
            if (access == -1) world.Regions.Remove(call.Int("room"));
            else if (access == 0 || access == 1) room.SetAttributeValue("Access", AccessNames[access]);
            else return Generic(0, "Invalid access.");
            return Generic(1, access == -1 ? "Room deleted" : "Room updated");
        }
    }
}
