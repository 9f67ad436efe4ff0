// Inventory calls: each user's items (<Inventory Owner=""><Item .../></Inventory> in data.xml), changed in memory.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static Dictionary<uint, List<XElement>> inventories;

        static List<XElement> Inventory(User user)
        {
            if (inventories == null)
            {
                inventories = new Dictionary<uint, List<XElement>>();
                foreach (XElement inv in world.Data.Elements("Inventory"))
                    inventories[(uint)inv.Attribute("Owner")] = inv.Elements("Item").Select(i => new XElement(i)).ToList();
            }
            if (!inventories.TryGetValue(user.PlayerID, out var items)) inventories[user.PlayerID] = items = new List<XElement>();
            return items;
        }

        static XElement OwnedItem(Call call, out User user)
        {
            user = SessionUser(call);
            return user == null ? null : Inventory(user).FirstOrDefault(i => (int?)i.Attribute("PlayerGameItemID") == call.Int("id"));
        }

        // POST inventory/update/ (id, customization) -> GenericResponse; the item's customisation is kept.
        [Route("inventory/update")]
        static Reply UpdateInventoryItem(Call call)
        {
            XElement item = OwnedItem(call, out User user);
            if (user == null) return Generic(0, "Not logged in.");
            if (item == null) return Generic(0, "No such item.");
            item.SetAttributeValue("Customization", call["customization"]);
            return Generic(1, "Item updated");
        }

        // POST inventory/delete/ (id) -> GenericResponse; the item leaves the inventory.
        [Route("inventory/delete")]
        static Reply DeleteInventoryItem(Call call)
        {
            XElement item = OwnedItem(call, out User user);
            if (user == null) return Generic(0, "Not logged in.");
            if (item == null) return Generic(0, "No such item.");
            Inventory(user).Remove(item);
            return Generic(1, "Item deleted");
        }
    }
}
