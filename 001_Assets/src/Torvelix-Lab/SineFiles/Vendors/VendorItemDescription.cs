/*
 * Groups the Text, RawImage and GameObject references that a vendor item panel shows. It is
 * serializable so they can be assigned in the inspector, and it holds no logic.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik.Commerce;

[System.Serializable] public class VendorItemDescription
{
    public Text Name;
    public Text Description;
    public Text BrandName;
    public RawImage BrandImage;
    public RawImage ItemImage;
    public RawImage ItemIcon;

    public Text AverageRating;
    public Text TotalRatingBuyers;

    public Text SkeletonName;
    public GameObject SkeletonUnisex;
    public GameObject SkeletonMale;
    public GameObject SkeletonFemale;
}
