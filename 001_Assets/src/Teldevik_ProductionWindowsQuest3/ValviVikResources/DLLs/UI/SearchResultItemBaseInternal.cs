/*
 * Shows one search result row. Init fills the texts, starts an asynchronous preview load, and
 * chooses button labels and visibility by result type. DetailBtnOnClick and ActionBtnOnClick
 * switch on the same stored type: details open the shop, room or player window, and the action
 * enters a region or starts a private chat. Clothing and other results have details but no action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using App;
using ValviVik.Teldevik;
using ValviVik.Teldevik.Utility;



[AddComponentMenu("")]
public class SearchResultItemBaseInternal : MonoBehaviour
{
    public RawImage IconImg;
    public Text NameTxt;
    public Text DescriptionTxt;
    public Text CategoryTxt;

    public Button ActionBtn;
    public Text ActionBtnTxt;
    public Button DetailBtn;

    public SearchResultData ItemInfo;


    /// <summary>
    /// Initializes the specified information.
    /// </summary>
    /// <param name="info">The information.</param>
    public void Init(SearchResultData info, bool isShowButton = true)
    {
        ItemInfo = info;

        NameTxt.text = info.Name;
        CategoryTxt.text = info.Category;
        DescriptionTxt.text = info.Description;

        // Clears any earlier icon, so a reused row does not show an old preview while the new one
        // loads.
        IconImg.texture = null;
        IconImg.gameObject.SetActive(false);

        if (!string.IsNullOrEmpty(ItemInfo.PreviewUrl))
        {
            AssetLoader.FetchTextureFromServer(ItemInfo.PreviewUrl, (texture2D) =>
            {
                // The row may be destroyed before the fetch returns, and a destroyed Unity object
                // compares equal to null. Width is kept and height follows the texture's aspect.
                // For a 100x100 rect and a 50x80 texture, scale is 2 and the y scale is 80*2/100 =
                // 1.6.
                if (IconImg != null)
                {
                    IconImg.gameObject.SetActive(true);

                    float scale = IconImg.rectTransform.rect.width / texture2D.width;
                    IconImg.rectTransform.localScale = new Vector3(1, (texture2D.height * scale) / IconImg.rectTransform.rect.height, 1);

                    IconImg.texture = texture2D;
                }
            }, false, true, false);
        }

        DetailBtn.gameObject.SetActive(isShowButton);

        // Region and User rows label the action button and show it only with isShowButton. Types
        // not listed leave the button as it was.
        switch (ItemInfo.Type)
        {
            case SearchResultType.Clothing:
            case SearchResultType.Others:
                {
                    ActionBtn.gameObject.SetActive(false);
                }
                break;

            case SearchResultType.Region:
                {
                    ActionBtnTxt.text = Translation.Get("ButtonEnter"); // "Enter";
                    ActionBtn.gameObject.SetActive(isShowButton);
                }
                break;

            case SearchResultType.User:
                {
                    ActionBtnTxt.text = Translation.Get("ButtonChat"); // "Chat";
                    ActionBtn.gameObject.SetActive(isShowButton);
                }
                break;
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Details the button on click.
    /// </summary>
    public void DetailBtnOnClick()
    {
        switch (ItemInfo.Type)
        {
            case SearchResultType.Clothing:
            case SearchResultType.Others:
                // Loads the item's info first, then opens the shop's detail view and brings the
                // shop window to the front.
                PlayerInventory.GetItemInfo(ItemInfo.ID, (info) =>
                {
                    UIManager.ShopWin.ShopItemDetailWin.Show(info);
                    UIManager.ShopWin.gameObject.SetActive(true);
                    UIManager.ShopWin.transform.SetAsLastSibling();
                });
                break;

            case SearchResultType.Region:
                UIManager.RoomInfoWin.Show(ItemInfo.ID);
                break;

            case SearchResultType.User:
                UIManager.PlayerWin.Show((uint)ItemInfo.ID);
                break;
        }
    }

    /// <summary>
    /// Actions the button on click.
    /// </summary>
    public void ActionBtnOnClick()
    {
        switch (ItemInfo.Type)
        {
            case SearchResultType.Region:
                WorldManager.AvatarSendToRoom(ItemInfo.ID, 0, false);
                break;


            case SearchResultType.User:
                // Ids of zero or less and the user's own avatar do not open a chat.
                if (ItemInfo.ID > 0 && ItemInfo.ID != Session.AvatarID)
                {
                    UIManager.MainUI.ChatWin.InitChat(new ChatChannel(ChannelType.User, ItemInfo.Name, (uint)ItemInfo.ID));
                }

                break;
            // Clothing, Others and any other type have no action.
            default:
                return;
        }
    }

    /// <summary>
    /// Dispose this instance.
    /// </summary>
    public void Dispose()
    {
        DestroyObject(gameObject);
    }
}
