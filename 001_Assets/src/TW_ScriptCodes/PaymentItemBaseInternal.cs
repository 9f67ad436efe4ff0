/*
 * Lays out one offer row: it loads the offer image asynchronously, estimates text heights from
 * character counts, grows the text areas as needed and returns the row height. The caller uses
 * that height with MoveItem to stack rows below each other.
 */
using System;
using App;
using UnityEngine;
using UnityEngine.UI;



[AddComponentMenu("")]
public class PaymentItemBaseInternal : MonoBehaviour
{
    public Button BuyButton;
    public Text ButtonText;
    public RawImage ItemImg;
    public Text DescriptionTxt;
    public Text TipsTxt;
    public RectTransform ItemRect;

    public float Height;

    /// <summary>
    /// Link opened by the button; an empty value makes clicks do nothing.
    /// </summary>
    private string _popUrl;
    public void ButtonOnClick()
    {
        if (!string.IsNullOrEmpty(_popUrl))
        {
            Analytics.LogClicksFreeGold("Visit Provider");
            UIBaseInternal.OpenURL(_popUrl, true);

        }
    }

    public float Init(string imageUrl, string description, string tips, 
        string popUrl, string analyticsStr, string buttonText = "Buy Gold")
    {
        Height = ItemRect.rect.height;
        ButtonText.text = buttonText;
        _popUrl = popUrl;
        AssetLoader.DownLoadTextureAsync(imageUrl, texture =>
        {
            // Fits the texture to the image width and stretches vertically to keep its aspect;
            // e.g. a 200x100 rect and 400x300 texture give scale 0.5 and y scale 300 * 0.5 / 100 =
            // 1.5.
            float widthScale = ItemImg.rectTransform.rect.width / texture.width;
            ItemImg.transform.localScale = new Vector3(1, texture.height * widthScale / ItemImg.rectTransform.rect.height, 1);
            ItemImg.texture = texture;
        }, false, true, false);

        int maxCharPerLine = 50;
        // Estimates 50 characters per 20-unit line plus 10 padding; 120 characters gives (2 + 1) *
        // 20 + 10 = 70.
        float desHeight = ((description.Length / maxCharPerLine) + 1) * 20 + 10;
        // Text areas are only enlarged, never shrunk below their prefab size.
        if (DescriptionTxt.rectTransform.rect.height < desHeight)
        {
            DescriptionTxt.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, desHeight);
        }
        DescriptionTxt.text = description;

        maxCharPerLine = 40;
        // 40 characters per 18-unit line; 85 characters gives (2 + 1) * 18 = 54.
        float tipsHeight = ((tips.Length / maxCharPerLine) + 1) * 18;
        if (TipsTxt.rectTransform.rect.height < tipsHeight)
        {
            TipsTxt.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tipsHeight);
        }
        TipsTxt.text = tips;

        // With the examples above, 70 + 54 + 15 = 139, then raised to the prefab row height if
        // smaller.
        Height = desHeight + tipsHeight + 15;
        if (Height < ItemRect.rect.height)
        {
            Height = ItemRect.rect.height;
        }

        ItemRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Height);
        gameObject.SetActive(true);
        return Height;
    }

    public void MoveItem(float height)
    {
        // Moves the row down in world position by the given amount, leaving x and z unchanged.
        ItemRect.position = new Vector3(ItemRect.position.x, ItemRect.position.y - height, ItemRect.position.z);
    }

    public void Dispose()
    {
        UnityEngine.Object.DestroyObject(gameObject);
    }
}
