// Profile and social calls: each user's profile (<Profile PlayerID=""/> in data.xml), social gifts (priced by
// <SocialItem Type="" Mios="" Credits=""/>, Type as the client's Constants.Type) and friends (<Friends> links and requests), changed in memory.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static readonly Dictionary<uint, XElement> profiles = new Dictionary<uint, XElement>();
        static readonly string[] SocialNames = { "", "", "SocialGold", "SocialSilver", "SocialFlower" };

        static XElement Profile(User user)
        {
            if (!profiles.TryGetValue(user.PlayerID, out XElement p))
            {
                XElement d = world.Data.Element("Profiles")?.Elements("Profile").FirstOrDefault(e => (uint)e.Attribute("PlayerID") == user.PlayerID);
                profiles[user.PlayerID] = p = d != null ? new XElement(d) : new XElement("Profile");
            }
            return p;
        }

        // The social gifts a user holds, by kind (SocialGold, SocialSilver, SocialFlower), as the login replies carry them.
        static IEnumerable<XElement> SocialCounts(User user) => SocialNames.Skip(2).Select(n => new XElement(n, (int?)Profile(user).Attribute(n) ?? 0));

        static User UserById(Call call) => world.Users.FirstOrDefault(u => u.PlayerID == (uint)call.Int("id"));

        static string P(XElement p, string name) => (string)p.Attribute(name) ?? "";

        // POST user/profile/ (id) -> UserProfile
        [Route("user/profile")]
        static Reply UserProfile(Call call)
        {
            User user = UserById(call);
            if (user == null) return Reply.Xml(new XElement("UserProfile"));
            XElement p = Profile(user);
            return Reply.Xml(new XElement("UserProfile",
                new XElement("UserName", user.Name), new XElement("Title", user.Title),
                new[] { "RealName", "Gender", "Since", "Country", "City", "SocialGold", "SocialSilver", "SocialFlower", "ProfileImageURL", "Interests", "About" }
                    .Select(a => new XElement(a, P(p, a) == "" && a.StartsWith("Social") ? "0" : P(p, a)))));
        }

        // POST user/profile/edit/ (session) -> EditingProfile, with the titles and countries to choose from.
        [Route("user/profile/edit")]
        static Reply EditingProfile(Call call)
        {
            User user = SessionUser(call);
            if (user == null) return Reply.Xml(new XElement("EditingProfile"));
            XElement p = Profile(user);
            XElement choices = world.Data.Element("ProfileChoices");
            return Reply.Xml(new XElement("EditingProfile",
                new XElement("UserName", user.Name), new XElement("Title", user.Title),
                new XElement("RealName", P(p, "RealName")), new XElement("Gender", P(p, "Gender")),
                new XElement("Country", (int?)p.Attribute("CountryID") ?? 0), new XElement("City", P(p, "City")),
                new XElement("Interests", P(p, "Interests")), new XElement("About", P(p, "About")),
                new XElement("AllCountries", choices?.Elements("Country").Select(c => new XElement("Countries", new XElement("ID", (int)c.Attribute("ID")), new XElement("Name", (string)c.Attribute("Name"))))),
                new XElement("AllTitles", choices?.Elements("Title").Select(t => new XElement("Title", (string)t.Attribute("Name"))))));
        }

        // POST user/profile/update/ (session, title, interests, about, realname, city, country, gender) -> GenericResponse.
        // The title must be one of the titles offered and the gender M or F.
        [Route("user/profile/update")]
        static Reply UpdateProfile(Call call)
        {
            User user = SessionUser(call);
            if (user == null) return Generic(0, "Not logged in.");
            XElement choices = world.Data.Element("ProfileChoices");
            if (call["gender"] != "M" && call["gender"] != "F") return Generic(0, "Please choose a gender.");
            if (call["title"] != "" && choices?.Elements("Title").Any(t => (string)t.Attribute("Name") == call["title"]) != true) return Generic(0, "Unknown title.");
            XElement country = choices?.Elements("Country").FirstOrDefault(c => (int)c.Attribute("ID") == call.Int("country"));
            XElement p = Profile(user);
            p.SetAttributeValue("RealName", call["realname"]);
            p.SetAttributeValue("Gender", call["gender"]);
            p.SetAttributeValue("City", call["city"]);
            p.SetAttributeValue("CountryID", country != null ? call.Int("country") : 0);
            p.SetAttributeValue("Country", (string)country?.Attribute("Name") ?? "");
            p.SetAttributeValue("Interests", call["interests"]);
            p.SetAttributeValue("About", call["about"]);
            user.Title = call["title"];
            return Generic(1, "Profile saved");
        }

        // POST social/give/ (session, id, type) -> GenericResponse; the gift's price leaves the giver's balance.
        [Route("social/give")]
        static Reply GiveSocialItem(Call call)
        {
            User giver = SessionUser(call), target = UserById(call);
            if (giver == null || giver.IsGuest != 0) return Generic(0, "Please register to give gifts.");
            XElement item = world.Data.Element("SocialItems")?.Elements("SocialItem").FirstOrDefault(s => (int)s.Attribute("Type") == call.Int("type"));
            if (target == null || item == null) return Generic(0, "No such gift or user.");
            if (target == giver) return Generic(0, "You can't give a gift to yourself.");
            int mios = (int)item.Attribute("Mios"), credits = (int)item.Attribute("Credits");
            if (giver.Mios < mios || giver.Credits < credits) return Generic(0, "You don't have enough to buy this gift.");
            giver.Mios -= mios;
            giver.Credits -= credits;
            XElement p = Profile(target);
            string name = SocialNames[call.Int("type")];
            p.SetAttributeValue(name, ((int?)p.Attribute(name) ?? 0) + 1);
            return Generic(1, "Gift sent to " + target.Name);
        }

        // POST friend/request/ (session, id, message) -> GenericResponse; a <Request/> to the other user, who accepts it (friends/accept/).
        [Route("friend/request")]
        static Reply RequestFriend(Call call)
        {
            User user = SessionUser(call), other = UserById(call);
            XElement friends = world.Data.Element("Friends");
            if (user == null || other == null || other == user) return Generic(0, "No such user.");
            if (FriendLink(user, other) != null) return Generic(0, other.Name + " is already your friend.");
            int id = friends.Elements("Request").Select(r => (int)r.Attribute("ID")).DefaultIfEmpty(500).Max() + 1;
            friends.Add(new XElement("Request", new XAttribute("ID", id), new XAttribute("From", user.PlayerID), new XAttribute("To", other.PlayerID)));
            return Generic(1, "Friend request sent");
        }

        static XElement FriendLink(User a, User b) => world.Data.Element("Friends").Elements("Friend").FirstOrDefault(f =>
            (uint)f.Attribute("A") == a.PlayerID && (uint)f.Attribute("B") == b.PlayerID || (uint)f.Attribute("A") == b.PlayerID && (uint)f.Attribute("B") == a.PlayerID);

        // POST friend/remove/ (session, id) -> GenericResponse; the two are no longer friends.
        [Route("friend/remove")]
        static Reply RemoveFriend(Call call)
        {
            User user = SessionUser(call), other = UserById(call);
            XElement link = user == null || other == null ? null : FriendLink(user, other);
            if (link == null) return Generic(0, "Not your friend.");
            link.Remove();
            return Generic(1, "Friend removed");
        }
    }
}
