using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik.Commerce;
using App;

[AddComponentMenu("")] public class CatalogVendorBaseInternal : MonoBehaviour
{
    /*
     * "Branding" of an item, eg Levi's, charting their origin city or country
     */
    public string Brand;
    public string TagLine;
    public Text BrandText;
    public Text TagLineText;

    public Constants.Type Category;

	public CatalogVendorBaseInternal()
	{
	}
    
    /*
     * initialize our item display
     */
    public void Start()
    {
        if (BrandText != null)
        {
            BrandText.text = Brand;
        }

        if (TagLineText != null)
        {
            TagLineText.text = TagLine;
        }

        // create interactive component and define what function to call on click, populate config
        ClickableBaseInternal c = gameObject.AddComponent<ClickableBaseInternal>();
        c.Tooltip = "Browse " + Brand + "'s items";
        c.OnClick = OnClickableClick;

        if (!AvatarFeatures.IsProductionServer())
        {
            Button btn = GetComponentInChildren<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(OnClickableClick);
            }
        }
    }

    public void OnClickBrowse()
    {
    }

    /*
    * Single click opens the shop for the brand and category
    */
    public void OnClickableClick()
    {
        if (!string.IsNullOrEmpty(Brand))
        {
            UIManager.ShopWin.BrandOnClick(Brand);
        }

        UIManager.ShopWin.Show(Category, null);
    }
}
