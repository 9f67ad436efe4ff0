/*
 * Writes one price into a UI Text according to inspector settings, showing or hiding an optional
 * container around it. Load sorts the price into three cases: negative means unavailable, zero
 * means free, and anything larger is printed as a whole number.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik.Commerce;

[System.Serializable] public class VendorPriceSettings
{
    public Text TextField;
    public bool Display = true;
    public VendorDisplayFreeMode DisplayFreeAs;
    public VendorDisplayUnavailibleMode DisplayUnavailibleAs = VendorDisplayUnavailibleMode.UseDashCharacter;
    public RectTransform ContainerGameObject;

    /// <summary>
    /// Each call sets the container's visibility again, so one instance can be reloaded with new
    /// prices; a null ContainerGameObject is skipped.
    /// </summary>
    public void Load(int price)
    {
        if (!Display)
        {
            TextField.text = "";
            if (ContainerGameObject != null)
            {
                ContainerGameObject.gameObject.SetActive(false);
            }
            return;
        }
        
        if (ContainerGameObject != null)
        {
            ContainerGameObject.gameObject.SetActive(true);
        }

        if (price < 0)
        {
            // item not availible
            switch (DisplayUnavailibleAs)
            {
                // The container was just switched on above, so this turns it back off; with no
                // container assigned the case falls through to the return and the text keeps
                // whatever it held before.
                case VendorDisplayUnavailibleMode.HideContainerObject:
                    if (ContainerGameObject != null)
                    {
                        ContainerGameObject.gameObject.SetActive(false);
                        return;
                    }
                    break;
                case VendorDisplayUnavailibleMode.UseDashCharacter:
                    if (TextField != null)
                    {
                        TextField.text = "-";
                        return;
                    }
                    break;
                case VendorDisplayUnavailibleMode.UseWordUnavailible:
                    if (TextField != null)
                    {
                        TextField.text = "Unavailible";
                        return;
                    }
                    break;
            }

            return;
        }
        else if (price == 0)
        {
            // free item
            switch (DisplayFreeAs)
            {
                // A null TextField, or a DisplayFreeAs value with no case here, leaves the text as
                // it was.
                case VendorDisplayFreeMode.UseWordFree:
                    if (TextField != null)
                    {
                        TextField.text = "Free";
                        return;
                    }
                    break;
                case VendorDisplayFreeMode.UseNumeralZero:
                    if (TextField != null)
                    {
                        TextField.text = "0";
                        return;
                    }
                    break;
            }

            // Returning here keeps zero away from the numeric format below, where F0 prints the
            // int with no decimals and no group separators, so 1500 shows as "1500".
            return;
        }

        // standard display

        TextField.text = price.ToString("F0");
    }
}
