/*
 * A shop window that fetches the items of one top category through a request, caches them per
 * category, and shows them as category buttons, subcategory toggles and a grid of item cells
 * narrowed by a search string. Show either reuses the cached list or requests it. It then resets
 * the sort arrows and calls SelectCategory, which leads to Display. Display runs DisplayCategory
 * before DisplayInventory because the first one settles which category the grid filters on. The
 * sort handlers swap _inventory for a reordered copy and redraw only the grid. Category objects
 * and item cells are cloned from template objects and are later only shown or hidden.
 */
using ValviVik.Teldevik.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An empty menu path keeps this component out of Unity's Add Component menu.
/// </summary>
[AddComponentMenu("")]
public class ShopWinBaseInternal : MonoBehaviour
{
	public RectTransform ShopWinRect;

	public ShopItemDetailWinBaseInternal ShopItemDetailWin;

	public List<CategoryItemBaseInternal> TopCategoryList = new List<CategoryItemBaseInternal>();

	/// <summary>
	/// Holds one item list per top category once its request has returned; Clear empties it so the
	/// next Show requests again.
	/// </summary>
	internal Dictionary<Constants.Type, List<PlayerInventoryItem>> TopCategoryInvDict = new Dictionary<Constants.Type, List<PlayerInventoryItem>>();

	public Text GoldText;

	public Text MiosText;

	public SWInputFieldBaseInternal SearchInput;

	public SWButtonBaseInternal SearchBtn;

	public SWButtonBaseInternal CleanBtn;

	public GameObject OriginalCategoryObj;

	public GameObject OriginalSubCategoryObj;

	public RectTransform CategoryContentRect;

	public ToggleGroup SubCategoryToggleGroup;

	public Scrollbar CategoryScrollbar;

	/// <summary>
	/// Keyed by category text; an entry is created the first time a category appears and is
	/// afterwards only shown or hidden.
	/// </summary>
	public Dictionary<string, CategoryItemBaseInternal> CategoryDict = new Dictionary<string, CategoryItemBaseInternal>();

	public Dictionary<string, CategoryItemBaseInternal> SubCategoryDict = new Dictionary<string, CategoryItemBaseInternal>();

	public GameObject OriginalInventoryObj;

	public RectTransform InventoryContentRect;

	public GridLayoutGroup InventoryContentGLG;

	public Scrollbar InventoryScrollbar;

	public List<SortItemBaseInternal> SortItems;

	/// <summary>
	/// Pool of cloned item cells reused by index on every redraw; DisplayInventory hides the
	/// surplus cells rather than destroying them.
	/// </summary>
	private List<ShopInventoryItemBaseInternal> _inventoryItems = new List<ShopInventoryItemBaseInternal>();

	private Constants.Type _selectedTopCategory;

	/// <summary>
	/// An empty value tells DisplayCategory to select the first category it shows.
	/// </summary>
	private string _selectedCategory = "";

	private string _selectedSubCategory = "";

	private int _currentSortIndex = -1;

	/// <summary>
	/// Blocks a second request while one is pending, for any top category, so a Show for another
	/// category during loading does nothing.
	/// </summary>
	private bool _isLoading;

	/// <summary>
	/// Starts as the cached list itself; each sort replaces it with a new list, so the cached list
	/// keeps its load order.
	/// </summary>
	private List<PlayerInventoryItem> _inventory;

	/// <summary>
	/// One-shot callback set by Show; ItemOnClick fires it once and then clears it.
	/// </summary>
	private Action<PlayerInventoryItem> _itemOnClick;

	/// <summary>
	/// Each match is either a quoted run, which ends at a quote not preceded by a backslash, or a
	/// run of word characters. The named group token holds the text. For `"brand:b" red hat` the
	/// tokens are `brand:b`, `red` and `hat`. An unquoted `brand:b` splits into `brand` and `b`, so
	/// the prefixes below only work inside quotes.
	/// </summary>
	private readonly Regex _searchTokenSplittingRegex = new Regex("((\"((?<token>.*?)(?<!\\\\)\")|(?<token>[\\w]+))(\\s)*)");

	public void Init()
	{
		SearchBtn.ToolTipText = Translation.Get("GeneralSearch");
		CleanBtn.ToolTipText = Translation.Get("GeneralClean");
		CleanBtn.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Builds a quoted filter string. For creator 5, brand "b", term "hat" and ids {1,2} the result
	/// is `"creator:5" "brand:b" hat "ids:1,2"`. A zero creator and a null or empty brand, term or
	/// id array are left out, and Trim drops the leading space.
	/// </summary>
	public void SetFilter(int creatorID, string brand, string searchTerm, int[] itemIDs)
	{
		string text = "";
		if (creatorID != 0)
		{
			text = text + " \"creator:" + creatorID + "\"";
		}
		if (!string.IsNullOrEmpty(brand))
		{
			text = text + " \"brand:" + brand + "\"";
		}
		if (!string.IsNullOrEmpty(searchTerm))
		{
			text = text + " " + searchTerm;
		}
		if (itemIDs != null && itemIDs.Length != 0)
		{
			text = text + " \"ids:" + string.Join(",", itemIDs.Select((int id) => id.ToString()).ToArray()) + "\"";
		}
		SearchInput.text = text.Trim();
	}

	public void SetFilterCreator(int creatorID)
	{
		SearchInput.text = "\"creator:" + creatorID + "\"";
	}

	public void SetFilterBrand(string brand)
	{
		SearchInput.text = "\"brand:" + brand + "\"";
	}

	public void Show(int shopID)
	{
		Show(Constants.Type.Clothes);
	}

	/// <summary>
	/// A None category falls back to Clothes. A cached list is shown at once; otherwise the loading
	/// window stays up until the request callback fills the cache.
	/// </summary>
	internal void Show(Constants.Type topCategory = Constants.Type.Clothes, Action<PlayerInventoryItem> itemOnClick = null)
	{
		UIManager.MainUI.Hide();
		_itemOnClick = itemOnClick;
		ShopItemDetailWin.gameObject.SetActive(value: false);
		base.gameObject.SetActive(value: true);
		base.transform.SetAsLastSibling();
		GoldText.text = Session.Credits.ToString("#,0");
		MiosText.text = Session.Silver.ToString("#,0");
		if (topCategory == Constants.Type.None)
		{
			topCategory = Constants.Type.Clothes;
		}
		if (TopCategoryInvDict.ContainsKey(topCategory))
		{
			// Sort state resets to the first sort item while the list stays in its cached order.
			_inventory = TopCategoryInvDict[topCategory];
			SetSortItems(0);
			SelectCategory(topCategory);
		}
		else if (!_isLoading)
		{
			_isLoading = true;
			LoadingWinBaseInternal.Instance.Show(isModalWindow: false);
			App.AppBootstrap.RequestGameItems<XmlNode, XmlNode>(0, delegate(GameItemsResponse<XmlNode, XmlNode> gameItems)
			{
				_isLoading = false;
				List<GameItem<XmlNode, XmlNode>> requestRet = gameItems.GameItems;
				// A null item list counts as an empty shop: the window closes instead of showing
				// nothing.
				if (requestRet == null)
				{
					UnityEngine.Debug.LogWarning(Translation.Get("ShopShopEmpty"));
					Hide();
					LoadingWinBaseInternal.Instance.Hide();
				}
				else
				{
					// Each returned item is converted into an inventory item in the order
					// received; this order is what the grid shows before any sort.
					List<PlayerInventoryItem> items = new List<PlayerInventoryItem>();
					foreach (GameItem<XmlNode, XmlNode> item in requestRet)
					{
						items.Add(ItemFactory.ItemInstanceFromXML(item));
					}
					TopCategoryInvDict.Add(topCategory, items);
					_inventory = TopCategoryInvDict[topCategory];
					SetSortItems(0);
					SelectCategory(topCategory);
					LoadingWinBaseInternal.Instance.Hide();
				}
			}, (int)topCategory, 1);
		}
	}

	/// <summary>
	/// Besides closing, this clears the search text and restores the main UI and the player camera.
	/// </summary>
	public void Hide()
	{
		SearchInput.text = "";
		CleanBtn.gameObject.SetActive(value: false);
		UIManager.MainUI.gameObject.SetActive(value: true);
		base.gameObject.SetActive(value: false);
		LoadingWinBaseInternal.Instance.Hide();
		CameraManager.SwitchToCamera(CameraType.PlayerCam);
	}

	/// <summary>
	/// Each cached list is emptied before the dictionary is cleared; an unsorted _inventory is the
	/// same object and is emptied too. While the window is open, Show then finds no cache and
	/// requests the current top category again.
	/// </summary>
	public void Clear()
	{
		foreach (List<PlayerInventoryItem> value in TopCategoryInvDict.Values)
		{
			value.Clear();
		}
		TopCategoryInvDict.Clear();
		if (base.gameObject.activeSelf)
		{
			Show(_selectedTopCategory);
		}
	}

	public void UpdateBalance()
	{
		MiosText.text = Session.Silver.ToString("#,0");
		GoldText.text = Session.Credits.ToString("#,0");
	}

	/// <summary>
	/// A non-empty search drops the category choice, so DisplayCategory selects the first category
	/// that still has matching items.
	/// </summary>
	public void SearchValueOnChanged()
	{
		if (!string.IsNullOrEmpty(SearchInput.text.Trim()))
		{
			_selectedCategory = "";
			_selectedSubCategory = "";
		}
		Display();
		// Uses the untrimmed text, so a search of only spaces still shows the clean button.
		CleanBtn.gameObject.SetActive(!string.IsNullOrEmpty(SearchInput.text));
	}

	public void CleanBtnOnClicked()
	{
		SearchInput.text = "";
		SearchValueOnChanged();
		ToolTipBaseInternal.Instance.Hide();
	}

	public void AddGoldBtnOnClick()
	{
		UIManager.MainUI.TopRightPanel.AddCreditsBtnOnClick();
	}

	public void Display()
	{
		DisplayCategory(_selectedCategory);
		DisplayInventory();
	}

	/// <summary>
	/// The button of the active top category is made non-interactable, which marks it as selected.
	/// </summary>
	internal void SelectCategory(Constants.Type topCategory)
	{
		_selectedTopCategory = topCategory;
		_selectedCategory = "";
		_selectedSubCategory = "";
		for (int i = 0; i < TopCategoryList.Count; i++)
		{
			TopCategoryList[i].ItemButton.interactable = TopCategoryList[i].CategoryId != (int)topCategory;
		}
		Display();
	}

	public void SelectCategory(string category)
	{
		_selectedCategory = category;
		_selectedSubCategory = "";
		Display();
	}

	public void SelectSubCategory(string subcategory)
	{
		// An empty subcategory clears the subcategory filter only when no toggle in the group is
		// on; a toggle turning off while another one turns on is therefore ignored.
		if (!string.IsNullOrEmpty(subcategory) || !SubCategoryToggleGroup.AnyTogglesOn())
		{
			_selectedSubCategory = subcategory;
			Display();
		}
	}

	/// <summary>
	/// Clicks do nothing unless Show was given a callback; after the callback runs once, the window
	/// closes.
	/// </summary>
	public void ItemOnClick(PlayerInventoryItem item)
	{
		if (_itemOnClick != null)
		{
			_itemOnClick(item);
			_itemOnClick = null;
			Hide();
		}
	}

	/// <summary>
	/// Each call flips the sort item's ascending flag, so a first click on an item whose flag is
	/// false sorts ascending and a second click sorts descending. OrderBy keeps equal keys in their
	/// previous order. The other four sort methods follow the same pattern with their own key.
	/// </summary>
	public void SortByDefault(int index)
	{
		if (_inventory == null || index < 0 || index >= SortItems.Count)
		{
			return;
		}
		if (SortItems[index].IsAscSorted)
		{
			SortItems[index].IsAscSorted = false;
			List<PlayerInventoryItem> sortedList = new List<PlayerInventoryItem>();
			sortedList.AddRange(from item in _inventory
				orderby item.DefaultOrder descending
				select item);
			_inventory = sortedList;
		}
		else
		{
			SortItems[index].IsAscSorted = true;
			List<PlayerInventoryItem> sortedList = new List<PlayerInventoryItem>();
			sortedList.AddRange(from item in _inventory
				orderby item.DefaultOrder
				select item);
			_inventory = sortedList;
		}
		SetSortItems(index);
		DisplayInventory();
	}

	public void SortByReleaseDate(int index)
	{
		if (_inventory == null || index < 0 || index >= SortItems.Count)
		{
			return;
		}
		if (SortItems[index].IsAscSorted)
		{
			SortItems[index].IsAscSorted = false;
			List<PlayerInventoryItem> sortedList = new List<PlayerInventoryItem>();
			sortedList.AddRange(from item in _inventory
				orderby item.ItemID descending
				select item);
			_inventory = sortedList;
		}
		else
		{
			SortItems[index].IsAscSorted = true;
			List<PlayerInventoryItem> sortedList = new List<PlayerInventoryItem>();
			sortedList.AddRange(from item in _inventory
				orderby item.ItemID
				select item);
			_inventory = sortedList;
		}
		SetSortItems(index);
		DisplayInventory();
	}

	public void SortByRateScore(int index)
	{
		if (_inventory == null || index < 0 || index >= SortItems.Count)
		{
			return;
		}
		if (SortItems[index].IsAscSorted)
		{
			SortItems[index].IsAscSorted = false;
			List<PlayerInventoryItem> sortedList = new List<PlayerInventoryItem>();
			sortedList.AddRange(from item in _inventory
				orderby item.RateScore descending
				select item);
			_inventory = sortedList;
		}
		else
		{
			SortItems[index].IsAscSorted = true;
			List<PlayerInventoryItem> sortedList = new List<PlayerInventoryItem>();
			sortedList.AddRange(from item in _inventory
				orderby item.RateScore
				select item);
			_inventory = sortedList;
		}
		SetSortItems(index);
		DisplayInventory();
	}

	public void SortByMios(int index)
	{
		if (_inventory == null || index < 0 || index >= SortItems.Count)
		{
			return;
		}
		if (SortItems[index].IsAscSorted)
		{
			SortItems[index].IsAscSorted = false;
			List<PlayerInventoryItem> sortedList = new List<PlayerInventoryItem>();
			// A negative price is mapped to 99999999, which sorts it after real prices in
			// ascending order and before them in descending order. For prices 10, -1 and 5,
			// ascending gives 5, 10, -1.
			sortedList.AddRange(from item in _inventory
				orderby item.MiosPrice >= 0 ? item.MiosPrice : 99999999 descending
				select item);
			_inventory = sortedList;
		}
		else
		{
			SortItems[index].IsAscSorted = true;
			List<PlayerInventoryItem> sortedList = new List<PlayerInventoryItem>();
			sortedList.AddRange(from item in _inventory
				orderby item.MiosPrice >= 0 ? item.MiosPrice : 99999999
				select item);
			_inventory = sortedList;
		}
		SetSortItems(index);
		DisplayInventory();
	}

	public void SortByGold(int index)
	{
		if (_inventory == null || index < 0 || index >= SortItems.Count)
		{
			return;
		}
		if (SortItems[index].IsAscSorted)
		{
			SortItems[index].IsAscSorted = false;
			List<PlayerInventoryItem> sortedList = new List<PlayerInventoryItem>();
			// Same mapping as the Mios sort: negative gold prices go last in ascending order and
			// first in descending order.
			sortedList.AddRange(from item in _inventory
				orderby item.GoldPrice >= 0 ? item.GoldPrice : 99999999 descending
				select item);
			_inventory = sortedList;
		}
		else
		{
			SortItems[index].IsAscSorted = true;
			List<PlayerInventoryItem> sortedList = new List<PlayerInventoryItem>();
			sortedList.AddRange(from item in _inventory
				orderby item.GoldPrice >= 0 ? item.GoldPrice : 99999999
				select item);
			_inventory = sortedList;
		}
		SetSortItems(index);
		DisplayInventory();
	}

	public void BrandOnClick(string brand)
	{
		SearchInput.text = "\"brand:" + brand + "\"";
		SearchValueOnChanged();
	}

	/// <summary>
	/// Every token must pass, so tokens combine as AND. Item text is lowercased, so callers pass a
	/// lowercased search string, as both display methods do.
	/// </summary>
	public bool IsAllowedBySearchFilter(PlayerInventoryItem inv, string searchStr)
	{
		foreach (string token in from match in _searchTokenSplittingRegex.Matches(searchStr).Cast<Match>()
			where match.Groups["token"].Success
			select match.Groups["token"].Value)
		{
			string text = token.Trim();
			if (string.IsNullOrEmpty(text))
			{
				continue;
			}
			if (text.StartsWith("creator:"))
			{
				string creatorText = text.Remove(0, "creator:".Length).Replace("\"", "");
				int creatorId;
				// A failed parse leaves creatorId at 0, which disables the creator check, as does
				// an item DeveloperID of 0.
				int.TryParse(creatorText, out creatorId);
				if (inv.DeveloperID != 0 && creatorId != 0 && inv.DeveloperID != creatorId)
				{
					return false;
				}
			}
			else if (text.StartsWith("brand:"))
			{
				string searchTerm = text.Remove(0, "brand:".Length).Replace("\"", "");
				if (!inv.Brand.ToLower().Contains(searchTerm))
				{
					return false;
				}
			}
			else if (text.StartsWith("ids:"))
			{
				string id = text.Remove(0, "ids:".Length);
				string[] ids = id.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
				// The item is rejected unless one entry parses to its ItemID. For "ids:3,x,7",
				// item 7 passes and item 4 fails; a non-numeric entry never matches.
				if (ids.All(delegate(string e)
				{
					int parsedId;
					return !int.TryParse(e, out parsedId) || inv.ItemID != parsedId;
				}))
				{
					return false;
				}
			}
			else if (!inv.Name.ToLower().Contains(text) && !inv.Description.ToLower().Contains(text) && !inv.Brand.ToLower().Contains(text))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Hides every category and subcategory object first. It then shows one button for each
	/// distinct CategoryTwo among items that pass the search, in inventory order, using
	/// SetAsLastSibling for the order.
	/// </summary>
	private void DisplayCategory(string categoryStr = "")
	{
		if (_inventory == null)
		{
			return;
		}
		foreach (CategoryItemBaseInternal value in CategoryDict.Values)
		{
			value.gameObject.SetActive(value: false);
		}
		foreach (CategoryItemBaseInternal subValue in SubCategoryDict.Values)
		{
			subValue.gameObject.SetActive(value: false);
		}
		string searchStr = SearchInput.text.Trim().ToLower();
		IEnumerable<string> enumerable = (from item in _inventory
			where string.IsNullOrEmpty(searchStr) || IsAllowedBySearchFilter(item, searchStr)
			select item.CategoryTwo).Distinct();
		foreach (string cat in enumerable)
		{
			if (CategoryDict.ContainsKey(cat))
			{
				CategoryDict[cat].gameObject.SetActive(value: true);
			}
			else
			{
				// An empty category only gets no button when it is not already in the dictionary.
				if (string.IsNullOrEmpty(cat))
				{
					continue;
				}
				CategoryItemBaseInternal categoryItem = InitCategoryItem(OriginalCategoryObj, cat, -1, cat);
				CategoryDict.Add(cat, categoryItem);
			}
			CategoryDict[cat].transform.SetAsLastSibling();
			// The first category reached when none is chosen, or the chosen one, becomes the
			// selected category and its button is disabled. Its subcategories are taken from all
			// its items, not only from search matches, and are shown only when there are at least
			// two.
			if (categoryStr == "" || categoryStr == cat)
			{
				CategoryDict[cat].ItemButton.interactable = false;
				categoryStr = cat;
				IEnumerable<string> enumerable2 = (from x in _inventory
					where x.CategoryTwo == cat
					select x.CategoryThree).Distinct();
				if (enumerable2.Count() <= 1)
				{
					continue;
				}
				foreach (string subCategory in enumerable2)
				{
					if (SubCategoryDict.ContainsKey(subCategory))
					{
						SubCategoryDict[subCategory].gameObject.SetActive(value: true);
						// Only subcategories that already exist get their toggle state set here;
						// new ones keep the template's toggle state.
						SubCategoryDict[subCategory].ItemToggle.isOn = subCategory == _selectedSubCategory;
					}
					else
					{
						CategoryItemBaseInternal subCategoryItem = InitCategoryItem(OriginalSubCategoryObj, subCategory, -1, subCategory);
						SubCategoryDict.Add(subCategory, subCategoryItem);
					}
					SubCategoryDict[subCategory].transform.SetAsLastSibling();
				}
				continue;
			}
			CategoryDict[cat].ItemButton.interactable = true;
		}
		// Stores the chosen category so that DisplayInventory filters on it.
		_selectedCategory = categoryStr;
		CategoryScrollbar.value = 1f;
		// The scrollbar is reset to the top and hidden when its handle nearly fills the track,
		// which means the content fits.
		CategoryScrollbar.gameObject.SetActive(CategoryScrollbar.size < 0.99f);
	}

	private void DisplayInventory()
	{
		if (_inventory == null)
		{
			return;
		}
		int count = 0;
		for (int i = 0; i < _inventory.Count; i++)
		{
			PlayerInventoryItem playerInventoryItem = _inventory[i];
			// Skips items outside the selected category, and outside the selected subcategory when
			// one is set.
			if (!(playerInventoryItem.CategoryTwo == _selectedCategory) || (!string.IsNullOrEmpty(_selectedSubCategory) && !(_selectedSubCategory == playerInventoryItem.CategoryThree)))
			{
				continue;
			}
			string searchStr = SearchInput.text.Trim().ToLower();
			if (!string.IsNullOrEmpty(searchStr) && !IsAllowedBySearchFilter(playerInventoryItem, searchStr))
			{
				continue;
			}
			// Existing cells are rebound in order, and a new cell is cloned only when the pool
			// runs short.
			if (count < _inventoryItems.Count)
			{
				_inventoryItems[count].Init(playerInventoryItem);
			}
			else
			{
				AddInventoryItem(playerInventoryItem);
			}
			count++;
		}
		// Column count is the width divided by cell plus spacing. For width 600, cell 140 and
		// spacing 10 that gives 4 columns, and 9 items round up to 3 rows of height cellY plus
		// spacingY each.
		int columns = (int)(InventoryContentRect.rect.width / (InventoryContentGLG.cellSize.x + InventoryContentGLG.spacing.x));
		float contentHeight = (InventoryContentGLG.cellSize.y + InventoryContentGLG.spacing.y) * (float)(count % columns > 0 ? (count / columns + 1) : (count / columns));
		while (count < _inventoryItems.Count)
		{
			_inventoryItems[count].gameObject.SetActive(value: false);
			count++;
		}
		InventoryContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentHeight);
		InventoryScrollbar.value = 1f;
		// The scrollbar only appears when the content is taller than 300 units.
		InventoryScrollbar.gameObject.SetActive(contentHeight > 300f);
	}

	/// <summary>
	/// Clones the template under the template's own parent. If the clone lacks the component, null
	/// is returned and nothing is initialised.
	/// </summary>
	private CategoryItemBaseInternal InitCategoryItem(GameObject originalObj, string name, int categoryid = -1, string categorystr = "")
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(originalObj);
		gameObject.transform.SetParent(originalObj.transform.parent, worldPositionStays: false);
		CategoryItemBaseInternal component = gameObject.GetComponent<CategoryItemBaseInternal>();
		if (component != null)
		{
			component.Init(name, categoryid, categorystr);
		}
		return component;
	}

	/// <summary>
	/// The clone starts at the template's position. It joins the pool only when it carries the
	/// item-cell component.
	/// </summary>
	private void AddInventoryItem(PlayerInventoryItem inv)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(OriginalInventoryObj);
		gameObject.transform.SetParent(OriginalInventoryObj.transform.parent, worldPositionStays: false);
		gameObject.transform.position = OriginalInventoryObj.transform.position;
		ShopInventoryItemBaseInternal component = gameObject.GetComponent<ShopInventoryItemBaseInternal>();
		if (component != null)
		{
			component.Init(inv);
			_inventoryItems.Add(component);
		}
	}

	/// <summary>
	/// The current sort item shows its up arrow when ascending and its down arrow otherwise; every
	/// other sort item shows no arrow.
	/// </summary>
	private void SetSortItems(int currentSortIndex)
	{
		_currentSortIndex = currentSortIndex;
		for (int i = 0; i < SortItems.Count; i++)
		{
			if (i == _currentSortIndex)
			{
				SortItems[i].SetIconDirection(SortItems[i].IsAscSorted, !SortItems[i].IsAscSorted);
			}
			else
			{
				SortItems[i].SetIconDirection(up: false, down: false);
			}
		}
	}
}
