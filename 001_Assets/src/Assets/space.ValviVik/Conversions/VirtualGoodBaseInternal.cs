using UnityEngine;

namespace space.ValviVik
{
    /// <summary>
    /// An empty AddComponentMenu path keeps this class out of Unity's Add Component menu.
    /// </summary>
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class VirtualGoodBaseInternal : MonoBehaviour
    {
        /// <summary>
        /// By the tooltips' 100 Silver per Gold guide, the default of 1000 Silver matches the
        /// default of 10 Gold.
        /// </summary>
        [TooltipAttribute("The initial price of the item, in promotional currencies (Price guide: 100 Silver per Gold, 0 means free, -1 means disabled this price.)")]
        public int PriceSilver = 1000;

        [TooltipAttribute("The initial price of the item, in premium currencies (approx $1.00 USD = 100 Gold,  0 means free, -1 means disabled this price.)")]
        public int PriceGold = 10;

        [Header("Creator Information")]
        [TooltipAttribute("The name of the developer listed in item credits")]
        public string DeveloperName = "";

        [TooltipAttribute("An internal copyright notice, used in handling copyright disputes.")]
        public string Copyright = "";

        /// <summary>
        /// Serialized but hidden. Once Awake sets it to true and the object is saved, later Awakes
        /// skip the auto-fill and leave edited fields alone.
        /// </summary>
        [HideInInspector]
        public bool AutoSetup = false;

        [TooltipAttribute("The core content type of your item, determines how it is processed.")]
        public ContentType Type;

        [TooltipAttribute("This defines if inworld editing is allowed on this object. Basic includes recolouring and decal painting, disallowed provides no options, full includes the ability to upload custom textures (and download UV-only maps), source includes the ability to 'view source' on the object, use with caution.")]
        [Header("Customisation Capabilities")]
        public CustomisationLevels InworldCustomisation;

        [Header("Primary Description")]
        public VirtualGoodDescription Description;

        [Header("Localised Descriptions", order = 10)]
        [Comment("These are used to present the store listing information in alternative languages.\nIf not specified for a particular language, the primary description will be used.", 35f, true, order = 11)]
        public VirtualGoodDescription[] Localised = new VirtualGoodDescription[0];
        [PictureSlot(86, true, "Storefront must be a 430x430px formatted .PNG\nWill be commonly displayed at 86x86px")]
        [Header("Images and Icons")]
        public Texture2D ItemStoreIcon;
        [PictureSlot(48, true, "Item inventory icon, must be a 96x96px .PNG file and resizable to 48x48px")]
        public Texture2D ItemInventoryIcon;
        [PictureSlot(48, true, "Brand image must be a 140x60px .PNG file")]
        public Texture2D BrandIcon;
        [Header("Pricing")]
        [TooltipAttribute("Indicates the item cannot be purchased or listed in the storefront.")]
        public bool NotForSale;

        [Comment("Can this item be used in promotional activities? For items availible in silver\nthis might mean inclusion on starter avatars, or giveaways; for gold items\nthis may be platform operated sales events.", 50f, true, order = 16)]
        [Header("Promotions", order = 15)]
        public bool AllowUseInPromotions;

        /// <summary>
        /// The Range attribute only limits the inspector slider to 0–100. Values assigned from code
        /// are not clamped.
        /// </summary>
        [RangeAttribute(0f, 100f)]
        public int MaxDiscountInSales;

        [Header("Content Rating", order = 20)]
        public ContentRating Rating;

        [HideInInspector]
        public string Category;
        [Header("Grid")]
        [Comment("Leave this zero unless you wish to restrict this item to a specified grid.", 20f, true, order = 23)]
        public int GridID;
        [Header("Resume Existing Item")]
        [Comment("Leave this zero unless you need to manually edit the curator ID this will\nupload as. If this is the case, fill in the curator ID exactly here.", 35f, true, order = 21)]
        public int ResumeID;
        [HideInInspector]
        public bool CopyrightContainsThirdParty;

        [HideInInspector]
        public bool CopyrightContainsThirdPartyLicensed;

        [HideInInspector]
        public bool CopyrightContainsThirdPartyFairUse;

        [HideInInspector]
        public bool TrademarksContainsThirdParty;

        [HideInInspector]
        public bool TrademarksContainsThirdPartyLicensed;

        [HideInInspector]
        public bool TrademarksContainsThirdPartyFairUse;

        [Header("Export Item")]
        [HideInInspector]
        public int ID;

        private void Awake()
        {
            if (!AutoSetup)
            {
                AutoSetup = true;
                if (CreatorSettings.Stored != null && !string.IsNullOrEmpty(CreatorSettings.Stored.Business) && !string.IsNullOrEmpty(CreatorSettings.Stored.RealName))
                {
                    // The description is replaced only when it is null or its Brand, Description
                    // and Name are all empty. Instructions and ReleaseNotes are not checked and
                    // are lost on replacement, and Language resets to English.
                    if (Description == null || (string.IsNullOrEmpty(Description.Brand) && string.IsNullOrEmpty(Description.Description) && string.IsNullOrEmpty(Description.Name)))
                    {
                        Description = new VirtualGoodDescription
                        {
                            Brand = CreatorSettings.Stored.Business,
                            Description = "",
                            Language = SystemLanguage.English,
                            Name = "",
                        };
                    }
                    if (string.IsNullOrEmpty(DeveloperName))
                    {
                        DeveloperName = CreatorSettings.Stored.RealName;
                    }
                    if (string.IsNullOrEmpty(Copyright))
                    {
                        Copyright = "©" + System.DateTime.Now.Year + " " + CreatorSettings.Stored.Business;
                    }
                }
                else
                {
                    Copyright = "©" + System.DateTime.Now.Year + " " + "Your name or business name.";
                }
            }
        }

        public void SaveToJsonFile(string filename)
        {

        }

        public void SetDefaults()
        {
            if (Description != null)
            {
                if (CreatorSettings.Stored != null)
                {
                    Description.Brand = CreatorSettings.Stored.DefaultBrandName;
                    Copyright = CreatorSettings.Stored.DefaultCopyright;
                    BrandIcon = CreatorSettings.Stored.DefaultBrandIcon;
                    ItemInventoryIcon = CreatorSettings.Stored.DefaultInventoryIcon;
                    DeveloperName = string.IsNullOrEmpty(CreatorSettings.Stored.Business) ? CreatorSettings.Stored.RealName : CreatorSettings.Stored.Business;
                }
            }
        }
    }
}
