using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik.Commerce;
using App;

/*
 * Vendor for purchase of Gold
 */

[AddComponentMenu("")] public class ATMBaseInternal : MonoBehaviour
{
	public ATMBaseInternal()
	{
	}

    public void Start()
    {
        /*
        * Turn on mouse over effect and define what function to callback when a left click occurs.
        */
        ClickableBaseInternal c = gameObject.AddComponent<ClickableBaseInternal>();
        c.Tooltip = "Click here to purchase Gold";
        c.OnClick = OnClick;

    }

    /*
      * If an object is clicked that has a Clickable component (as ours does above) this function will be called.
      */
    void OnClick()
    {
        PlatformChecks.ShowBuyGold();
    }
}
