/*
 * Inspector-serialized setup for a single-product vendor: the product ID, its description fields,
 * separate Gold and Silver price displays, and an in-world preview.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik.Commerce;

[System.Serializable] public class VendorSingleItemData
{
    public int ProductID;

    [Header("Description UI Fields")]
    public VendorItemDescription UIFields;

    [Header("Price UI Fields")]
    public VendorPriceSettings Gold;
    public VendorPriceSettings Silver;

    [Header("Inworld Preview")]
    public VendorInworldPreview InworldPreview;
}
