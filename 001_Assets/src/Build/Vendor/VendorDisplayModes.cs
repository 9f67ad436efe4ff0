/*
 * Display choices for a vendor: how a free price and an unavailable one appear.
 */
namespace ValviVik.Teldevik.Commerce
{
    public enum VendorDisplayFreeMode
    {
        UseWordFree,
        UseNumeralZero
    }

    public enum VendorDisplayUnavailibleMode
    {
        HideContainerObject,
        UseDashCharacter,
        UseWordUnavailible
    }
}
