/*
 * Displays one gold package as a selectable button, showing its amount, price, bonus percentage
 * and a size-tiered icon. Clicking reports the package to the payment window, which then calls
 * UpdateSelectedBg on every item so only the chosen one is disabled.
 */
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class GoldAmountItemBaseInternal : MonoBehaviour
{
    public Button AmountButton;
    public Text ItemNameText;
    public Text ItemPriceText;
    public Image GoldIconImg;
    public GameObject SaleObj;
    public Sprite[] IconTextures;

    private ProductPricePoint _pricePoint;

    public void Init(ProductPricePoint pricePoint)
    {
        _pricePoint = pricePoint;
        // Bonus percent is amount per US cent minus one; e.g. 1200 gold for 1000 cents gives (1.2
        // - 1) * 100 = 20.
        ItemNameText.text = Translation.Get("PaymentGoldAmount", _pricePoint.Amount.ToString("N0"), (((float)_pricePoint.Amount / _pricePoint.PriceUSCents - 1f) * 100f).ToString("N0"));
        ItemPriceText.text = Translation.Get("PaymentGoldPrice", _pricePoint.Price);
        // Tiers fall through when the array is short, e.g. 5000 gold with two sprites skips index
        // 3 and 2 and uses index 1.
        if (_pricePoint.Amount > 4000 && IconTextures.Length > 3)
        {
            GoldIconImg.sprite = IconTextures[3];
        }
        else if (_pricePoint.Amount > 1000 && IconTextures.Length > 2)
        {
            GoldIconImg.sprite = IconTextures[2];
        }
        else if (_pricePoint.Amount > 250 && IconTextures.Length > 1)
        {
            GoldIconImg.sprite = IconTextures[1];
        }
        else if (IconTextures.Length > 0)
        {
            GoldIconImg.sprite = IconTextures[0];
        }

        // The sale badge appears exactly when the bonus percentage above is positive.
        SaleObj.SetActive(_pricePoint.Amount > _pricePoint.PriceUSCents);
        gameObject.SetActive(true);
    }

    public void ButtOnClick()
    {
        UIManager.PaymentWin.PriceSelected(_pricePoint);
    }

    public void UpdateSelectedBg(ProductPricePoint pricePoint)
    {
        var selected = _pricePoint == pricePoint;
        // The selected package's button is made non-interactable, marking it as the current
        // choice.
        AmountButton.interactable = !selected;
    }
}
