/*
 * Drives a vendor placed in the world that either sells one store product or opens a filtered
 * catalogue. Start can attach a click handler that calls OpenVendor. In single-item mode, Start
 * also requests the product's store details, and the OnLoadSingleInventory callback builds _item
 * and fills whichever UI fields are assigned. OpenVendor then sets up and shows the shop window
 * from the loaded item or from the catalogue filter settings.
 */
using System;
using System.Xml;
using App;
using SpaceUnityLib;
using UnityEngine;

public class ModularVendorBaseInternal : MonoBehaviour
{
	public VendorMode VendorMode;

	public VendorSingleItemData SingleItem;

	public VendorCatalogueData Catalogue;

	public VendorActivationMode ActivationMode;

	public string ActivationTooltip;

	/// <summary>
	/// Stays null until the store-details callback runs, and while it is null OpenVendor falls back
	/// to SingleItem.ProductID.
	/// </summary>
	private PlayerInventoryItem _item;

	public void Start()
	{
		// Only Click mode gets a clickable component, and a null or empty ActivationTooltip falls
		// back to a default label.
		if (ActivationMode == VendorActivationMode.Click)
		{
			ClickableBaseInternal clickableBaseInternal = base.gameObject.AddComponent<ClickableBaseInternal>();
			clickableBaseInternal.OnClick = OpenVendor;
			clickableBaseInternal.Tooltip = (string.IsNullOrEmpty(ActivationTooltip) ? "Open this vendor" : ActivationTooltip);
		}
		if (VendorMode == VendorMode.SingleItem)
		{
			// The request completes asynchronously, so the vendor can be opened before _item
			// exists.
			Session.Inventory.RequestStoreItemDetails(SingleItem.ProductID, OnLoadSingleInventory);
		}
	}

	private void OnLoadSingleInventory(GameItem<XmlNode, XmlNode> gameItem)
	{
		_item = ItemFactory.ItemInstanceFromXML(gameItem);
		// Every UI field is optional and is skipped when unassigned.
		if (SingleItem.UIFields.AverageRating != null)
		{
			// Max(1, ...) keeps zero ratings from dividing by zero: a RateScore of 45 over 10
			// ratings shows 4.5, and 0 over 0 shows 0.0.
			SingleItem.UIFields.AverageRating.text = ((float)gameItem.RateScore / (float)Mathf.Max(1, gameItem.RateNumber)).ToString("F1");
		}
		if (SingleItem.UIFields.TotalRatingBuyers != null)
		{
			SingleItem.UIFields.TotalRatingBuyers.text = gameItem.RateNumber.ToString("F0") + " ratings";
		}
		if (SingleItem.UIFields.BrandImage != null)
		{
			SingleItem.UIFields.BrandImage.texture = AssetLoader.CreateTexture(AppBootstrap.GetCachedTexture(gameItem.BrandIcon), false, false);
		}
		if (SingleItem.UIFields.BrandName != null)
		{
			SingleItem.UIFields.BrandName.text = gameItem.Brand;
		}
		if (SingleItem.UIFields.Description != null)
		{
			SingleItem.UIFields.Description.text = gameItem.Description;
		}
		if (SingleItem.UIFields.ItemImage != null)
		{
			SingleItem.UIFields.ItemImage.texture = AssetLoader.CreateTexture(AppBootstrap.GetCachedTexture(gameItem.Preview), false, false);
		}
		if (SingleItem.UIFields.ItemIcon != null)
		{
			SingleItem.UIFields.ItemIcon.texture = AssetLoader.CreateTexture(AppBootstrap.GetCachedTexture(gameItem.Icon), false, false);
		}
		if (SingleItem.UIFields.Name != null)
		{
			SingleItem.UIFields.Name.text = gameItem.Name;
		}
		// Unisex is shown only for skeleton id 0, and the gender markers come from the resolved
		// skeleton. An id that SkeletonManager does not resolve hides all three markers and labels
		// the skeleton Unknown.
		Skeleton skeleton = SkeletonManager.GetSkeleton(gameItem.Skeleton);
		if (skeleton != null)
		{
			if (SingleItem.UIFields.SkeletonUnisex != null)
			{
				SingleItem.UIFields.SkeletonUnisex.SetActive(gameItem.Skeleton == 0);
			}
			if (SingleItem.UIFields.SkeletonFemale != null)
			{
				SingleItem.UIFields.SkeletonFemale.SetActive(skeleton.Gender == Gender.Female);
			}
			if (SingleItem.UIFields.SkeletonMale != null)
			{
				SingleItem.UIFields.SkeletonMale.SetActive(skeleton.Gender == Gender.Male);
			}
			if (SingleItem.UIFields.SkeletonName != null)
			{
				SingleItem.UIFields.SkeletonName.text = skeleton.Name;
			}
		}
		else
		{
			if (SingleItem.UIFields.SkeletonUnisex != null)
			{
				SingleItem.UIFields.SkeletonUnisex.SetActive(false);
			}
			if (SingleItem.UIFields.SkeletonFemale != null)
			{
				SingleItem.UIFields.SkeletonFemale.SetActive(false);
			}
			if (SingleItem.UIFields.SkeletonMale != null)
			{
				SingleItem.UIFields.SkeletonMale.SetActive(false);
			}
			if (SingleItem.UIFields.SkeletonName != null)
			{
				SingleItem.UIFields.SkeletonName.text = "Unknown";
			}
		}
		// Gold displays the credit price and Silver the regular price.
		SingleItem.Gold.Load(gameItem.CreditPrice);
		SingleItem.Silver.Load(gameItem.Price);
	}

	public void OpenVendor()
	{
		if (VendorMode == VendorMode.SingleItem)
		{
			// The in-world preview needs both the flag and a preview object, and when used it
			// replaces the shop window entirely.
			if (SingleItem.InworldPreview.UseInworldPreview && SingleItem.InworldPreview.PreviewGameObject != null)
			{
				UIManager.InworldShopWin.Show(SingleItem.ProductID, SingleItem.InworldPreview.PreviewGameObject.gameObject);
				return;
			}
			// Filters the shop to this one item, using the loaded ItemID when available and the
			// configured ProductID otherwise.
			UIManager.ShopWin.SetFilter(0, string.Empty, string.Empty, new int[1] { (_item != null) ? _item.ItemID : SingleItem.ProductID });
			UIManager.AvatarWin.Hide();
			UIManager.ShopWin.Show(Constants.Type.Clothes);
			// The detail view and category selection need the loaded item, so they are skipped if
			// the store request has not returned.
			if (_item != null)
			{
				UIManager.ShopWin.ShopItemDetailWin.Show(_item);
				UIManager.ShopWin.SelectCategory(_item.CategoryTwo);
			}
		}
		if (VendorMode == VendorMode.Catalogue)
		{
			ShopWinBaseInternal shopWin = UIManager.ShopWin;
			// Each disabled filter passes a neutral value: creator 0, an empty brand and search
			// term, and a null item list.
			int creatorID = (Catalogue.FilterByCreator ? Catalogue.CreatorID : 0);
			string brand = (Catalogue.FilterByBrand ? Catalogue.Brand : string.Empty);
			string searchTerm;
			if (!Catalogue.FilterBySearchTerm)
			{
				searchTerm = string.Empty;
			}
			else
			{
				searchTerm = Catalogue.SearchTerm;
			}
			int[] itemIds;
			if (!Catalogue.FilterByItemIDs)
			{
				itemIds = null;
			}
			else
			{
				itemIds = Catalogue.ItemsToShow;
			}
			shopWin.SetFilter(creatorID, brand, searchTerm, itemIds);
			UIManager.ShopWin.Show(Catalogue.PrimaryContentType);
		}
	}
}
