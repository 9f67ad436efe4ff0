/*
 * Fills one shop list row from a PlayerInventoryItem: the prices, a default currency toggle and
 * whether buying is possible. It hides the buy and detail buttons for items made for another
 * avatar skeleton. Toggle changes recheck affordability. The buy button opens the detail window
 * for clothing; otherwise it opens a confirm dialog whose accept callback, BuyContext.Confirm,
 * sends the purchase and hands the response to PurchaseHandler.OnPurchased, which refreshes the
 * balance and adds the item to the inventory.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik;
using App;

/// <summary>
/// This class is for item of 'Shop Window', Please refer to 'Item' prefab located in Prefabs folder
/// </summary>
[AddComponentMenu("")]
public partial class ShopInventoryItemBaseInternal : MonoBehaviour
{
    public RawImage IconImg;
    public Text NameTxt;
    public Text BrandTxt;
    public Toggle MiosTgl;
    public Text MiosPriceTxt;
    public Toggle GoldTgl;
    public Text GoldPriceTxt;
    public GameObject MiosIconObj;
    public GameObject GoldIconObj;
    public Button BuyBtn;
    public Button DetailBtn;

    public PlayerInventoryItem ItemInfo;

    public void Init(PlayerInventoryItem info)
    {
        ItemInfo = info;
        NameTxt.text = info.Name;
        BrandTxt.text = info.Brand;
        // A negative price means the item cannot be bought in that currency, so it is shown as a
        // dash.
        MiosPriceTxt.text = info.MiosPrice < 0 ? "-" : info.MiosPrice.ToString();
        GoldPriceTxt.text = info.GoldPrice < 0 ? "-" : info.GoldPrice.ToString();
        BuyBtn.interactable = true;
        // Mios is preferred when it has a price and Silver covers it; otherwise Gold is chosen
        // whenever it has a price; with neither, buying is off. Example: Mios 200, Silver 150,
        // Gold 5 turns the Gold toggle on.
        if (info.MiosPrice >= 0 && Session.Silver >= info.MiosPrice)
        {
            MiosTgl.isOn = true;
            GoldTgl.isOn = false;
        }
        else if (info.GoldPrice >= 0)
        {
            MiosTgl.isOn = false;
            GoldTgl.isOn = true;
        }
        else
            BuyBtn.interactable = false;

        IconImg.texture = info.Icon2D;

		// Skeleton 0 fits any avatar; a nonzero skeleton other than the session's hides both
		// buttons.
		if(ItemInfo.Skeleton != 0 && ItemInfo.Skeleton != Session.AvatarSkeleton)
		{
			BuyBtn.gameObject.SetActive(false);
            DetailBtn.gameObject.SetActive(false);
		}
		else
		{
			BuyBtn.gameObject.SetActive(true);
            DetailBtn.gameObject.SetActive(true);
		}
		
        gameObject.SetActive(true);
    }

    public void BrandBtnOnClick()
    {
        UIManager.ShopWin.BrandOnClick(ItemInfo.Brand);
    }

    public void ToggleOnClick()
    {
        // Starts disabled so that buying stays off when neither toggle is on.
        BuyBtn.interactable = false;
        if (MiosTgl.isOn)
        {
            BuyBtn.interactable = ItemInfo.MiosPrice >= 0 && Session.Silver >= ItemInfo.MiosPrice;
            return;
        }
        if (GoldTgl.isOn)
        {
            BuyBtn.interactable = ItemInfo.GoldPrice >= 0 && Session.Credits >= ItemInfo.GoldPrice;
        }
    }

    public void DetailBtnOnClick()
    {
        UIManager.ShopWin.ShopItemDetailWin.Show(ItemInfo);
        UIManager.ShopWin.gameObject.SetActive(true);
        UIManager.ShopWin.transform.SetAsLastSibling();
    }

    public void BuyBtnOnClick()
    {
        // Clothing goes to the detail window, where a pattern can be picked and previewed, instead
        // of straight to the confirm dialog.
        if (ItemInfo.Type == "InventoryClothing")
        {
            DetailBtnOnClick();
        }
        else
        {
            BuyContext context = new BuyContext();
            context.Owner = this;
            // An unselected currency is passed as -1, both to the dialog and through context.Price
            // to Confirm, whose Price > 0 test then picks the currency.
            int price_mios = MiosTgl.isOn ? ItemInfo.MiosPrice : -1;
            context.Price = GoldTgl.isOn ? ItemInfo.GoldPrice : -1;

            ConfirmWinBaseInternal.Instance.Show(context.Confirm, null, "", "", Translation.Get("ButtonContinue"), Translation.Get("NoThanks"), ItemInfo.Name, price_mios, context.Price, ItemInfo.Icon);
        }
    }

    /// <summary>
    /// Closes the avatar window, then opens the shop on clothes with this item's details shown and
    /// its CategoryTwo selected.
    /// </summary>
    public void PreviewButtonForAvatarWin()
    {
        UIManager.AvatarWin.Hide();
        UIManager.ShopWin.Show(Constants.Type.Clothes);
        UIManager.ShopWin.ShopItemDetailWin.Show(ItemInfo);
        UIManager.ShopWin.SelectCategory(ItemInfo.CategoryTwo);
    }

    public void Dispose()
    {
        DestroyObject(gameObject);
    }

    private sealed partial class BuyContext
    {
        public int Price;
        public ShopInventoryItemBaseInternal Owner;
    }

    [System.Serializable]
    private sealed class PurchaseHandler
    {
        public static System.Action<BuyGameItemResponse<XmlNode, XmlNode>> PurchaseCallback;
        public static readonly PurchaseHandler Instance = new PurchaseHandler();

        internal void OnPurchased(BuyGameItemResponse<XmlNode, XmlNode> response)
        {
            LoadingWinBaseInternal.Instance.Hide();
            HintManager.Show("Item Bought", "You've bought " + response.GameItem.Name, Constants.NoticeType.Info);
            UIBaseInternal.RefreshBalance();
            Session.Inventory.AddPurchasedItem(response);
        }
    }

    private sealed partial class BuyContext
    {
        // Buys with Gold when a Gold price was chosen, else with Mios.
        public void Confirm()
        {
            LoadingWinBaseInternal.Instance.Show();
            // The trailing empty string and 0 take the place where the detail window passes a
            // pattern ID, so no pattern is sent from here.
            AppBootstrap.BuyItem<XmlNode, XmlNode>(Owner.ItemInfo.ItemID, Price > 0, null, PurchaseHandler.Instance.OnPurchased, error =>
            {
                LoadingWinBaseInternal.Instance.Hide();
                HintManager.Show(Owner.ItemInfo.Name, error.Message, Constants.NoticeType.Error);
            }, "", 0);
        }
    }
}
