// Shop calls: the items for sale (<Shop><Item ItemID="" Name="" Price="" CreditPrice="" .../></Shop> in data.xml; Price in
// Mios, CreditPrice in Gold, 0 or -1 (shown "-") = not sold for that currency). A purchase is paid from the balance and joins the inventory.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static int nextPlayerItemId = 9000;

        // POST shop/buy/ (session, id, gold, customization, pattern) -> BuyGameItemResponse with the bought item as the inventory
        // carries it; no GameItem when it is not sold.
        [Route("shop/buy")]
        static Reply BuyShopItem(Call call)
        {
            User user = SessionUser(call);
            XElement item = world.Data.Element("Shop")?.Elements("Item").FirstOrDefault(i => (int)i.Attribute("ItemID") == call.Int("id"));
            var none = Reply.Xml(new XElement("BuyGameItemResponse"));
            if (user == null || item == null) return none;
            bool gold = call.Int("gold") == 1;
            int price = (int?)item.Attribute(gold ? "CreditPrice" : "Price") ?? 0;
            if (price <= 0 || (gold ? user.Credits : user.Mios) < price) return none;
            if (gold) user.Credits -= price; else user.Mios -= price;
            var owned = new XElement(item);
            owned.SetAttributeValue("PlayerGameItemID", ++nextPlayerItemId);
            owned.SetAttributeValue("Customization", call["customization"]);
            owned.SetAttributeValue("PatternID", call.Int("pattern"));
            Inventory(user).Add(owned);
            return Reply.Xml(new XElement("BuyGameItemResponse", GameItem(owned)));
        }
    }
}
