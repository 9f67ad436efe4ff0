// Item calls: an inventory item's data, renders and ratings, the shop's list, crafting (<Recipes><Recipe ID="" Items="ItemID,..."
// RewardID=""/>: the items are used up and the reward paid), an avatar's outfit and its name.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // POST inventory/data/ (id, data) -> Response
        [Route("inventory/data")]
        static Reply SetInventoryData(Call call)
        {
            XElement item = OwnedItem(call, out User user);
            if (item == null) return Generic(0, "No such item.");
            item.SetAttributeValue("Data", call["data"]);
            return Generic(1, "Item data saved");
        }

        // POST inventory/render/ (id, customization, albedo, thumb: PNG) -> Response; the customisation's "{cache_medium_url}" becomes the render's path.
        [Route("inventory/render")]
        static Reply SaveRender(Call call)
        {
            XElement item = OwnedItem(call, out User user);
            if (item == null) return Generic(0, "No such item.");
            if (call["albedo"] == "" || call["thumb"] == "") return Generic(0, "The render is missing.");
            item.SetAttributeValue("Customization", call["customization"].Replace("{cache_medium_url}", "renders/" + call["id"] + "/albedo.png"));
            item.SetAttributeValue("Preview", "renders/" + call["id"] + "/thumb.png");
            return Generic(1, "Item saved");
        }

        // POST inventory/rate/ (id, score 1..5) -> Response; an item made by someone else, rated once by each user.
        [Route("inventory/rate")]
        static Reply RateItem(Call call)
        {
            XElement item = OwnedItem(call, out User user);
            if (item == null || call.Int("score") < 1 || call.Int("score") > 5) return Generic(0, "You can't rate this item.");
            if ((string)item.Attribute("DeveloperID") == user.PlayerID.ToString() || (string)item.Attribute("Rated") == "1") return Generic(0, "You can't rate this item again.");
            XElement shop = world.Data.Element("Shop").Elements("Item").FirstOrDefault(i => (string)i.Attribute("ItemID") == (string)item.Attribute("ItemID")) ?? item;
            shop.SetAttributeValue("RateNumber", ((int?)shop.Attribute("RateNumber") ?? 0) + 1);
            shop.SetAttributeValue("RateScore", ((int?)shop.Attribute("RateScore") ?? 0) + call.Int("score"));
            item.SetAttributeValue("Rated", "1");
            return Generic(1, "Thanks for rating");
        }

        // POST shop/items/ (game, category, page) -> GameItemsResponse: the shop's items (of the category's name when it has one).
        [Route("shop/items")]
        static Reply ShopItems(Call call) =>
            Reply.Xml(new XElement("GameItemsResponse", new XElement("AssetURL", "http://127.0.0.1:" + port + "/assets"),
                new XElement("GameItems", world.Data.Element("Shop").Elements("Item").Where(i => ((string)i.Attribute("Game") ?? "0") == call["game"]).Select(GameItem))));

        // POST crafting/resolve/ (recipe, items: PlayerGameItemIDs) -> GameReward; RewardID 0 and the reason in RewardDescription when it fails.
        [Route("crafting/resolve")]
        static Reply ResolveCrafting(Call call)
        {
            User user = SessionUser(call);
            XElement recipe = world.Data.Element("Recipes")?.Elements("Recipe").FirstOrDefault(r => (int)r.Attribute("ID") == call.Int("recipe"));
            XElement Fail(string why) => new XElement("GameReward", new XElement("RewardID", 0), new XElement("RewardDescription", why));
            if (user == null || recipe == null) return Reply.Xml(Fail("No such recipe."));
            var given = call["items"].Split(',').Select(id => Inventory(user).FirstOrDefault(i => (string)i.Attribute("PlayerGameItemID") == id.Trim())).ToList();
            var needed = ((string)recipe.Attribute("Items")).Split(',').OrderBy(x => x);
            if (given.Any(i => i == null) || !needed.SequenceEqual(given.Select(i => (string)i.Attribute("ItemID")).OrderBy(x => x)))
                return Reply.Xml(Fail("You don't have the items this needs."));
            given.ForEach(i => Inventory(user).Remove(i));
            return PayQuestReward(user, recipe);
        }

        // POST avatar/outfit/save/ (avatar, items: PlayerGameItemIDs, appearance) -> PlayerAvatar, dressed in those items (AvatarID 0 when one is not the user's).
        [Route("avatar/outfit/save")]
        static Reply SaveOutfit(Call call)
        {
            User user = SessionUser(call);
            var items = user == null ? null : call["items"].Split(',', System.StringSplitOptions.RemoveEmptyEntries)
                .Select(id => Inventory(user).FirstOrDefault(i => (string)i.Attribute("PlayerGameItemID") == id)).ToList();
            if (items == null || items.Any(i => i == null) || call.Int("avatar") != user.PlayerID) return Reply.Xml(new XElement("PlayerAvatar", new XElement("AvatarID", 0)));
            XElement avatars = world.Data.Element("Avatars");
            XElement stored = avatars.Elements("Avatar").FirstOrDefault(a => (string)a.Attribute("User") == user.PlayerID.ToString());
            if (stored == null) avatars.Add(stored = new XElement("Avatar", new XAttribute("User", user.PlayerID)));
            XElement appearance = call["appearance"] == "" ? null : XDocument.Parse(call["appearance"]).Root;
            if (appearance != null) appearance.Name = "Appearance";
            stored.ReplaceNodes(new XElement("PlayerAvatar", new XElement("Skeleton", (int?)items.FirstOrDefault()?.Attribute("Skeleton") ?? 0),
                new XElement("AvatarID", user.PlayerID), new XElement("Name", user.Name), new XElement("UserGrade", 1), appearance,
                new XElement("Clothing", items.Select(i => new XElement("ClothesItem", new XElement("Skeleton", (int?)i.Attribute("Skeleton") ?? 0),
                    new XElement("ItemID", (int)i.Attribute("ItemID")), new XElement("PlayerItemID", (int)i.Attribute("PlayerGameItemID")),
                    new XElement("PrefabURL", "items/" + (int)i.Attribute("ItemID") + "/item.bundle"), new XElement("Name", (string)i.Attribute("Name")),
                    new XElement("Category", (string)i.Attribute("Category")))))));
            return Reply.Xml(new XElement(stored.Element("PlayerAvatar")));
        }

        // POST avatar/rename/ (name) -> Response; costs 100 Gold (Credits); the name must be free, 3 to 20 characters.
        [Route("avatar/rename")]
        static Reply RenameAvatar(Call call)
        {
            User user = SessionUser(call);
            string name = call["name"].Trim();
            if (user == null || user.IsGuest != 0) return Generic(0, "Only registered users can rename.");
            if (name.Length < 3 || name.Length > 20 || world.Users.Any(u => string.Equals(u.Name, name, System.StringComparison.OrdinalIgnoreCase))) return Generic(0, "That name is not available.");
            if (user.Credits < 100) return Generic(0, "You need 100 Gold to rename.");
            user.Credits -= 100;
            user.Name = name;
            return Generic(1, "You are now " + name);
        }
    }
}
