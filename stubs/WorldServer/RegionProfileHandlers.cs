// Region profiles, likes and lists: from the <Regions> of data.xml (a Room="1" region is a user's private room).
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static XElement PublicRegion(XElement r) => new XElement("PublicRegion",
            new XElement("ID", (int)r.Attribute("ID")), new XElement("OwnerID", (uint)r.Attribute("OwnerID")), new XElement("Name", (string)r.Attribute("Name")),
            new XElement("MaxAvatars", (int?)r.Attribute("MaxAvatars") ?? 0), new XElement("Access", (string)r.Attribute("Access") ?? "Full"),
            new XElement("Landmarks"), new XElement("Regions", new XElement("Region", new XElement("RegionID", (int)r.Attribute("ID")), new XElement("Count", 0))));

        // POST region/profile/ (id; 0 = the grid's default region) -> RoomProfile, the owner as its member.
        [Route("region/profile")]
        static Reply RegionProfile(Call call)
        {
            int id = call.Int("id") != 0 ? call.Int("id") : (int)world.Grid.Attribute("Defaultbgid");
            if (!world.Regions.TryGetValue(id, out XElement r)) return Reply.Xml(new XElement("RoomProfile", new XElement("RoomId", 0)));
            User owner = world.Users.FirstOrDefault(u => u.PlayerID == (uint)r.Attribute("OwnerID"));
            return Reply.Xml(new XElement("RoomProfile",
                new XElement("RoomId", id), new XElement("Name", (string)r.Attribute("Name")), new XElement("Description", (string)r.Attribute("Description") ?? ""),
                new XElement("Icon", (string)r.Attribute("Icon") ?? ""), new XElement("PreviewImage", "regions/" + id + "/preview.png"),
                new XElement("Likes", ((string)r.Attribute("LikedBy") ?? "").Split(',', System.StringSplitOptions.RemoveEmptyEntries).Length),
                new XElement("Visits", (int?)r.Attribute("Visits") ?? 0), new XElement("SpawnLimit", (int?)r.Attribute("MaxAvatars") ?? 0),
                new XElement("Acess", (string)r.Attribute("Access") ?? "Full"),
                new XElement("Members", owner == null ? null : new XElement("Member",
                    new XElement("ID", owner.PlayerID), new XElement("Name", owner.Name), new XElement("PictureURL", ""), new XElement("Role", "Owner")),
                    r.Elements("Member").Select(m => new XElement("Member", new XElement("ID", (uint)m.Attribute("ID")), new XElement("Name", NameOf((uint)m.Attribute("ID"))),
                        new XElement("PictureURL", ""), new XElement("Role", (string)m.Attribute("Role")))))));
        }

        // POST region/like/ (id) -> Response; one like per user and region.
        [Route("region/like")]
        static Reply LikeRegion(Call call)
        {
            User user = SessionUser(call);
            if (user == null) return Generic(0, "Not logged in.");
            if (!world.Regions.TryGetValue(call.Int("id"), out XElement r)) return Generic(0, "No such room.");
            var liked = ((string)r.Attribute("LikedBy") ?? "").Split(',', System.StringSplitOptions.RemoveEmptyEntries).ToList();
            if (liked.Contains(user.PlayerID.ToString())) return Generic(0, "You like this room already.");
            liked.Add(user.PlayerID.ToString());
            r.SetAttributeValue("LikedBy", string.Join(",", liked));
            return Generic(1, "Liked");
        }

        // POST region/public/ (category, search) -> PublicRegions: the regions that are not private rooms, of the category (if they have one).
        [Route("region/public")]
        static Reply PublicRegions(Call call)
        {
            string search = call["search"].ToLowerInvariant();
            return Reply.Xml(new XElement("PublicRegions", world.Regions.Values
                .Where(r => (string)r.Attribute("Room") != "1" && ((string)r.Attribute("Name")).ToLowerInvariant().Contains(search)
                    && (r.Attribute("Category") == null || (string)r.Attribute("Category") == call["category"]))
                .Select(PublicRegion)));
        }

        // POST region/user/ (id) -> UserRegions: the regions the user owns.
        [Route("region/user")]
        static Reply UserRegions(Call call)
        {
            var owned = world.Regions.Values.Where(r => (uint)r.Attribute("OwnerID") == (uint)call.Int("id")).ToList();
            return Reply.Xml(new XElement("UserRegions", new XElement("SubscriptionTier", 0), new XElement("NumberOfRegions", owned.Count),
                new XElement("AvailableRegions", owned.Select(PublicRegion))));
        }
    }
}
