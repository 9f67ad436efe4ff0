using System;
using System.Xml;
using App;

public partial class PlayerInventory
{
    // Buys a shop item with Gold or Mios; onBought gets the bought item (the caller adds it with AddPurchasedItem).
    public void BuyGameItem(int productId, Action<BuyGameItemResponse<XmlNode, XmlNode>> onBought, Action<GenericResponse> onError, bool byGold)
    {
        AppBootstrap.BuyItem<XmlNode, XmlNode>(productId, byGold, null, onBought, onError, "", 0);
    }
}
