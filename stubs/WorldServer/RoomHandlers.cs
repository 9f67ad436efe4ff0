// Private rooms and the hotbar: a user's room is a region marked Room="1" that the user owns; rooms created here are kept
// in memory, as is each user's hotbar.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static XElement PrivateRoom(uint owner) =>
            world.Regions.Values.FirstOrDefault(r => (string)r.Attribute("Room") == "1" && (uint)r.Attribute("OwnerID") == owner);

        // POST room/check/ (session, id: 0 = the caller) -> UserRoom
        [Route("room/check")]
        static Reply CheckRoom(Call call)
        {
            User user = call.Int("id") == 0 ? SessionUser(call) : UserById(call);
            XElement room = user == null ? null : PrivateRoom(user.PlayerID);
            return Reply.Xml(new XElement("UserRoom",
                new XElement("HasRoom", room != null ? "true" : "false"),
                new XElement("BackgroundID", room != null ? (int)room.Attribute("ID") : 0),
                new XElement("ThemeID", room != null ? (int)room.Attribute("ThemeID") : 0)));
        }

        // POST room/create/ (session, name, theme) -> the new region (as region/load/ answers); a guest or a user who has a
        // room already gets BackgroundID -1.
        [Route("room/create")]
        static Reply CreateRoom(Call call)
        {
            User user = SessionUser(call);
            if (user == null || user.IsGuest != 0 || PrivateRoom(user.PlayerID) != null)
                return Reply.Xml(new XElement("LoadRegionResponse", new XElement("BackgroundID", -1)));
            int id = world.Regions.Keys.Max() + 1;
            world.Regions[id] = new XElement("Region", new XAttribute("ID", id), new XAttribute("RegionID", id),
                new XAttribute("Name", call["name"] != "" ? call["name"] : user.Name + "'s room"), new XAttribute("OwnerID", user.PlayerID),
                new XAttribute("ThemeID", call.Int("theme")), new XAttribute("Landmark", "Spawn"), new XAttribute("Room", "1"), new XAttribute("MaxAvatars", 20));
            var load = new Call { Path = call.Path };
            load.Args["session"] = call["session"];
            load.Args["id"] = id.ToString();
            return LoadRegion(load);
        }

        // POST room/theme/ (session, theme) -> GenericResponse
        [Route("room/theme")]
        static Reply SetRoomTheme(Call call)
        {
            User user = SessionUser(call);
            XElement room = user == null ? null : PrivateRoom(user.PlayerID);
            if (room == null) return Generic(0, "You have no room.");
            if (call.Int("theme") <= 0) return Generic(0, "No such theme.");
            room.SetAttributeValue("ThemeID", call.Int("theme"));
            return Generic(1, "Theme changed");
        }

        // POST hotbar/save/ (session, items: comma-separated PlayerItemIDs, 0 = empty) -> GenericResponse; each item must be
        // in the user's inventory.
        [Route("hotbar/save")]
        static Reply SaveHotBar(Call call)
        {
            User user = SessionUser(call);
            if (user == null) return Generic(0, "Not logged in.");
            var owned = Inventory(user).Select(i => (string)i.Attribute("PlayerGameItemID")).ToHashSet();
            string[] slots = call["items"].TrimEnd(',').Split(',');
            if (slots.Any(s => s != "0" && !owned.Contains(s))) return Generic(0, "An item is not in your inventory.");
            user.HotBar = call["items"];
            return Generic(1, "Hotbar saved");
        }
    }
}
