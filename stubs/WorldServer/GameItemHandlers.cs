// Game items: shop items (<Shop><Item/>) with the user's copies (Inventory(user)), a game's items (Game="" on an inventory item),
// and mail deletion (<Mail><MailMessage ID="" ToUserID=""/>).
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // An item as the client reads it; every item has a Description and a Brand (empty when the data has none).
        static XElement GameItem(XElement item) => new XElement("GameItem", item.Attributes().Where(a => a.Name != "Owner" && a.Name != "Game").Select(a => a.Name == "Customization" ? CustomizationNode(a.Value) : new XElement(a.Name, a.Value)),
            new[] { "Description", "Brand" }.Where(n => item.Attribute(n) == null).Select(n => new XElement(n, "")));

        static XElement ItemNode(XElement shopItem, XElement owned) => new XElement("Node",
            new XElement("GameItemNode", new XElement("Data", GameItem(shopItem).Elements())),
            owned == null ? null : new XElement("InventoryItemNode", new XElement("Data", GameItem(owned).Elements())));

        // POST items/get/ (ids, owned: 1 = only the user's, skeleton: 0 = any) -> GameItemNodes
        [Route("items/get")]
        static Reply GetItems(Call call)
        {
            User user = SessionUser(call);
            var ids = call["ids"].Split(',');
            var owned = user == null ? new System.Collections.Generic.List<XElement>() : Inventory(user);
            var nodes = world.Data.Element("Shop").Elements("Item").Where(i => ids.Contains((string)i.Attribute("ItemID"))
                    && (call.Int("skeleton") == 0 || (int?)i.Attribute("Skeleton") == call.Int("skeleton")))
                .Select(i => (i, mine: owned.FirstOrDefault(o => (string)o.Attribute("ItemID") == (string)i.Attribute("ItemID"))))
                .Where(x => call.Int("owned") == 0 || x.mine != null);
            return Reply.Xml(new XElement("GameItemNodes", new XElement("Nodes", nodes.Select(x => ItemNode(x.i, x.mine)))));
        }

        // POST inventory/get/ (id: PlayerGameItemID) -> GameItemNodes: the item with its shop item.
        [Route("inventory/get")]
        static Reply GetInventoryItem(Call call)
        {
            XElement owned = OwnedItem(call, out User user);
            XElement shop = owned == null ? null : world.Data.Element("Shop").Elements("Item").FirstOrDefault(i => (string)i.Attribute("ItemID") == (string)owned.Attribute("ItemID"));
            return Reply.Xml(new XElement("GameItemNodes", new XElement("Nodes", owned == null ? null : ItemNode(shop ?? owned, owned))));
        }

        // POST game/inventory/ (game) -> GameInventory: the user's items of that game.
        [Route("game/inventory")]
        static Reply GameInventory(Call call)
        {
            User user = SessionUser(call);
            var items = user == null ? Enumerable.Empty<XElement>() : Inventory(user).Where(i => ((string)i.Attribute("Game") ?? "0") == call["game"]);
            return Reply.Xml(new XElement("GameInventory", new XElement("AssetURL", "http://127.0.0.1:" + port + "/assets"), new XElement("GameItems", items.Select(GameItem))));
        }

        // POST mail/delete/ (id) -> Response; only mail sent to the user.
        [Route("mail/delete")]
        static Reply DeleteMail(Call call)
        {
            User user = SessionUser(call);
            XElement mail = world.Data.Elements("Mail").Elements("MailMessage").FirstOrDefault(m => (int)m.Attribute("ID") == call.Int("id"));
            if (user == null || mail == null || (uint)mail.Attribute("ToUserID") != user.PlayerID) return Generic(0, "No such mail.");
            mail.Remove();
            return Generic(1, "Mail deleted");
        }
    }
}
