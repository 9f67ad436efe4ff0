/*
 * Shows one store item in the world and opens the in-world shop window for it when clicked. Start
 * requests the item's details by GameItemID and, in the callback, writes the name and both prices
 * into labels. It also attaches a ClickableBaseInternal so clicks go to OnClickableClick, and off
 * the production server a child Button is routed there too. BuyAnimation offers a confirm-then-buy
 * flow using the cached GoldPrice and Name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik.Commerce;
using App;

/*
 * base template for purchas-able items
 */
[AddComponentMenu("")] public class InventoryVendorBaseInternal : MonoBehaviour
{
    public int GameItemID;
    [HideInInspector]
    public string Name;
    [HideInInspector]
    public int MioPrice; // Mio currency
    [HideInInspector]
    public int GoldPrice; // in-world proprietary currency

    /*
     * Generic GUI elements that will be optionally enabled at runtime
     */
    public Text LabelText;
    public Text MiosLabel;
    public Text GoldLabel;

    /*
     * Optional inWorld Mesh preview to render in-world on a 3d Mesh
     */
    public Transform PreviewTransform; // model for in-world preview

    /*
     * initialize this vendor and load the item details
     */
    public void Start()
    {
        // Name and both prices are set only inside this callback, so until it runs they keep their
        // serialized values and BuyAnimation would quote those.
        Session.Inventory.RequestStoreItemDetails(GameItemID, (item) =>
        {
            Name = item.Name;
            MioPrice = item.Price;
            GoldPrice = item.CreditPrice;

            // With neither separate price label assigned, everything goes into LabelText: the
            // name, then a smaller-sized line holding both prices with their currency names.
            if (MiosLabel == null && GoldLabel == null)
            {
                if (LabelText != null)
                {
                    string name = Name + "\n<size=\"8\">" + ObjectSpawner.FillArray(MioPrice) + " " + Constants.Currency1Name + " or " + ObjectSpawner.FillArray(GoldPrice) + " " + Constants.Currency2Name + "</size>";
                    LabelText.text = name;
                }
            }
            else
            {
                // multiple labels independent of box
                LabelText.text = Name;
                MiosLabel.text = ObjectSpawner.FillArray(MioPrice);
                GoldLabel.text = ObjectSpawner.FillArray(GoldPrice);
            }

        }
        );

        ClickableBaseInternal c = gameObject.AddComponent<ClickableBaseInternal>();
        c.Tooltip = "View more info on this item";
        c.OnClick = OnClickableClick;
        
        Button btn = GetComponentInChildren<Button>();
        // On the production server the child Button gets no listener, and clicks reach the vendor
        // through the added Clickable.
        if (!AvatarFeatures.IsProductionServer())
        {
            if (btn != null)
            {
                btn.onClick.AddListener(OnClickableClick);
            }
        }
    }

    void OnClickableClick()
    {
        UIManager.InworldShopWin.Show(GameItemID, PreviewTransform != null ? PreviewTransform.gameObject : null);
    }

    /*
     * Do a legacy purchase in-world through a confirmation dialog
     */
    void BuyAnimation()
    {
        int result = CallbackHelpers.ShowConfirm("Would you like to buy this for " + GoldPrice + "G?", "Buy", () =>
        {
            // Item ID 0 off the production server only posts a notice and sends no purchase
            // request.
            if (GameItemID == 0 && !Session.ProductionServer)
            {
                HintManager.PostNotice("Item Bought", "You've bought " + Name, Constants.NoticeType.Info);
                return;
            }

            AppBootstrap.BuyItem<XmlNode, XmlNode>(GameItemID, true, null, (response) =>
            {
                HintManager.PostNotice("Item Bought", "You've bought " + response.GameItem.Name, Constants.NoticeType.Info);
                Session.Inventory.AddPurchasedItem(response);
            }, (error) =>
            {
                int errorResult = CallbackHelpers.ShowConfirm(error.Message, "OK", null, null, null);
            }, "", 0);
        }
                                                , "No Thanks", null);
    }

    /*
     * New purchase UI accessible in-world
     */
    public void OnClickBuy()
    {
    }
}
