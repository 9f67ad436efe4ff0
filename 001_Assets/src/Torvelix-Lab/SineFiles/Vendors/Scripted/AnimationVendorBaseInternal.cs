/*
 * Start wires the clicks. With ClickToStart off, the item preview loads at once; otherwise
 * clicking PlayClickable, or this object when that is unset, loads it. Loading fetches item info
 * for ItemID, builds a preview on Mannequin when allowed, and caches both prices. Clicking
 * BuyClickable, or a child Button outside production, asks for confirmation quoting GoldPrice,
 * then buys ItemID and adds the result to the inventory.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Xml;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik.Commerce;
using App;

/* 
 * Script to dynamically calculate prices and preview an animation item in 3d when clicked on
 */

[AddComponentMenu("")] public class AnimationVendorBaseInternal : MonoBehaviour
{
    public GameObject PlayClickable;
    public GameObject BuyClickable;
    protected int MiosPrice;
    protected int GoldPrice;

	public AnimationVendorBaseInternal()
	{
	}

    public void Start()
    {
        if (!ClickToStart)
        {
            StartAnim();
        }
        else
        {
            ClickableBaseInternal e;
            if (PlayClickable != null)
            {
                e = PlayClickable.AddComponent<ClickableBaseInternal>();
            }
            else
            {
                e = gameObject.AddComponent<ClickableBaseInternal>();
            }

            e.OnClick = StartAnim;
        }

        // BuyClickable must be assigned, because unlike PlayClickable it has no fallback to this
        // object.
        ClickableBaseInternal c = BuyClickable.AddComponent<ClickableBaseInternal>();
        c.OnClick = BuyAnimation;

        if (!AvatarFeatures.IsProductionServer())
        {
            Button btn = GetComponentInChildren<Button>();

            btn.onClick.AddListener(BuyAnimation);
        }
    }

    void BuyAnimation()
    {
        // GoldPrice stays 0 until StartAnim's item-info callback has run, so an offer made before
        // that quotes 0.
        int result = CallbackHelpers.ShowConfirm("Would you like to buy this for " + GoldPrice, "Buy", () =>
        {
            AppBootstrap.BuyItem<XmlNode, XmlNode>(ItemID, true, null, (response) =>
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

    public GameObject Mannequin;

    public int ItemID;

    public bool ClickToStart = true;

    void StartAnim()
    {
        PlayerInventory.GetItemInfo(ItemID, (PlayerInventoryItem item) => 
        {
            if (item.CanPreview)
            {
                item.GeneratePreview(Mannequin);
            }

            MiosPrice = item.MiosPrice;
            GoldPrice = item.GoldPrice;

        });
    }

}
