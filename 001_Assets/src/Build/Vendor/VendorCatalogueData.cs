/*
 * Inspector-serialized settings for a vendor catalogue: four optional filters, each switched on by
 * its own bool and paired with its value, plus the marketplace tab that opens first, Clothes
 * unless changed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik.Commerce;

[System.Serializable] public class VendorCatalogueData
{
    [Header("Filters")]
    public bool FilterByBrand;
    public string Brand;
    public bool FilterByCreator;
    public int CreatorID;
    public bool FilterBySearchTerm;
    public string SearchTerm;
    public bool FilterByItemIDs;
    public int[] ItemsToShow;

    [Header("Default Shop Tab")]
    [Tooltip("Indicates which tab within the marketplace this will default to have open.")]
    public Constants.Type PrimaryContentType = Constants.Type.Clothes;
}
