// Avatars: each <Avatar User="" Outfit="" Template=""> of data.xml holds a PlayerAvatar; <DefaultClothing Slot="" Gender=""> a PlayerClothesItem.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static readonly Dictionary<uint, int> genders = new Dictionary<uint, int>();

        static Reply StoredAvatar(string key, Call call)
        {
            XElement a = world.Data.Elements("Avatars").Elements("Avatar").FirstOrDefault(e => (string)e.Attribute(key) == call.Int("id").ToString());
            return a == null ? Reply.NotFound("avatar " + call["id"]) : Reply.Xml(new XElement(a.Element("PlayerAvatar")));
        }

        // POST avatar/get/ (id: user) | avatar/outfit/ (id: saved outfit) | avatar/template/ (id: template) -> PlayerAvatar
        [Route("avatar/get")]
        static Reply AvatarOfUser(Call call) => StoredAvatar("User", call);

        [Route("avatar/outfit")]
        static Reply AvatarOutfit(Call call) => StoredAvatar("Outfit", call);

        [Route("avatar/template")]
        static Reply AvatarTemplate(Call call) => StoredAvatar("Template", call);

        // POST avatar/randomclothing/ (slot, gender) -> a random PlayerClothesItem of that slot for the gender (or unisex, 0).
        [Route("avatar/randomclothing")]
        static Reply RandomClothing(Call call)
        {
            var items = world.Data.Elements("Avatars").Elements("DefaultClothing")
                .Where(c => (string)c.Attribute("Slot") == call["slot"] && ((int)c.Attribute("Gender") == 0 || (int)c.Attribute("Gender") == call.Int("gender"))).ToList();
            return items.Count == 0 ? Reply.NotFound("clothing " + call["slot"]) : Reply.Xml(new XElement(items[new Random().Next(items.Count)].Element("PlayerClothesItem")));
        }

        // POST avatar/gender/ (gender: 1 male, 2 female) -> Response
        [Route("avatar/gender")]
        static Reply ChangeGender(Call call)
        {
            User user = SessionUser(call);
            if (user == null || user.IsGuest != 0) return Generic(0, "Only registered users can change gender.");
            if (call.Int("gender") != 1 && call.Int("gender") != 2) return Generic(0, "No such gender.");
            genders[user.PlayerID] = call.Int("gender");
            return Generic(1, "Gender changed");
        }
    }
}
