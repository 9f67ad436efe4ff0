/*
 * Holds the player's inventory as a list of item wrappers built by ItemFactory from server game
 * items. Refresh replaces the whole list from the server, and AddPurchasedItem swaps in one bought
 * item. Store item details are looked up through a per-instance cache that is filled by successful
 * requests.
 */
using System.Collections.Generic;
using App;
using System.Xml;

public partial class PlayerInventory : List<PlayerInventoryItem>
{
    protected Dictionary<int, GameItem<XmlNode, XmlNode>> StoreItemsCache = new Dictionary<int, GameItem<XmlNode, XmlNode>>();

    public void RequestStoreItemDetails(int itemId, System.Action<GameItem<XmlNode, XmlNode>> onLocate)
    {
        // Cached details are returned at once. Otherwise onLocate runs later, and only if the
        // response carries an item.
        if (StoreItemsCache.ContainsKey(itemId))
        {
            onLocate(StoreItemsCache[itemId]);
            return;
        }

        int retry = 0;
        AppBootstrap.RequestGameItem<XmlNode, XmlNode>(new int[] { itemId }, (o) =>
        {
            if(o.item != null)
            {
                onLocate(o.item);
                StoreItemsCache[itemId] = o.item;
            }
        }
        );
    }

    public void AddPurchasedItem(BuyGameItemResponse<XmlNode, XmlNode> boughtItem)
    {
        PlayerInventoryItem itemToStore = ItemFactory.CreateInventoryItem(boughtItem.GameItem);

        // Removing by player item id first keeps one entry per id when the same item arrives
        // again.
        RemoveAll(delegate (PlayerInventoryItem item) {
            return item.PlayerItemID == boughtItem.GameItem.PlayerGameItemID;
        });

        Add(itemToStore);

        if (UIManager.InventoryWin != null)
        {
            UIManager.InventoryWin.Refresh();
        }
    }

    public void Refresh(System.Action onRefreshed = null)
    {
        if (Session.AvatarID > 0)
        {
            // The list is cleared only when the response arrives, so old items remain until then.
            // With no avatar id, the callback runs immediately.
            AppBootstrap.RequestGameInventory<XmlNode, XmlNode>(0, (response) =>
            {
                Clear();
                if (response.GameItems != null) response.GameItems.ForEach(gi => Add(ItemFactory.CreateInventoryItem(gi)));

                if (onRefreshed != null)
                {
                    onRefreshed();
                }
            });
        } else
        {
            if (onRefreshed != null)
                onRefreshed();
        }
    }

    public static void GetItemInfo(int id, System.Action<PlayerInventoryItem> load) 
    {
        AppBootstrap.RequestGameItem<XmlNode, XmlNode>(id, (o) => 
        {
            if (o.result != "OK")
            {
                load(null);
                return;
            }

            load(ItemFactory.CreateInventoryItem(o.item));
        } );
    }
}
