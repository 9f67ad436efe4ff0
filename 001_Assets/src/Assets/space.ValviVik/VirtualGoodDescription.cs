/*
 * Describes one language's store-listing text as a serializable class, so VirtualGoodBaseInternal
 * can hold a primary description and an array of localised ones that the inspector edits inline.
 */
using UnityEngine;

namespace space.ValviVik
{
    [System.Serializable]
    public class VirtualGoodDescription
    {
        [TooltipAttribute("The language which this description will be displayed for")]
        public SystemLanguage Language = SystemLanguage.English;
        [TooltipAttribute("The name of the item, as shown in Inventory and Storefronts in this language")]
        public string Name;
        [TooltipAttribute("The description of the item, typically 1 paragraph in length")]
        [TextArea(3,8)]
        public string Description;
        [TooltipAttribute("The name of the brand this item will be listed under")]
        public string Brand;

        [TooltipAttribute("If this item requires special instructions, put them here.")]
        [TextArea(3, 8)]
        [Header("Optional Fields")]
        public string Instructions;

        [TooltipAttribute("Release notes, put release notes here, so users can see what has been updated or changed in an item.")]
        [TextArea(3, 8)]
        public string ReleaseNotes;
    }
}
