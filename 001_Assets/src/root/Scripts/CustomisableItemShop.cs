/*
 * Turns the object into a clickable shop entrance that opens the shop window for ShopID. The
 * background, font colour, logo, preview statues and name fields are inspector settings that are
 * not read in this class.
 */
using App;
using UnityEngine;

[AddComponentMenu("")]
public class CustomisableItemShopBaseInternal
    : MonoBehaviour
{
    public Material CustomShopBackground;

    public Color CustomFontColor = Color.white;

    public Texture2D CustomShopLogo;

    public StatueBaseInternal[] PreviewStatues;

    public int ShopID = 2;

    public string ShopName = "Test Shop";

    public CustomisableItemShopBaseInternal()
        {
        }

    #region IBaseScript interface

    public void Start()
    {
        // The clickable is added in code at start, with the tooltip and callback set here.
        var clickable = gameObject.AddComponent<ClickableBaseInternal>();
        clickable.OnClick = OnClick;
        clickable.Tooltip = "Click here to browse this vendors wares";
    }

    #endregion

    #region IClickable Interface

    private void OnClick()
    {
        UIManager.ShopWin.Show(ShopID);
    }

    #endregion
}
