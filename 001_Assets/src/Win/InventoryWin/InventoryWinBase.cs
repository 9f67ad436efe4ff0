/*
 * Shows the player's inventory as a window with a category column, a subcategory toggle list and a
 * grid of item cells, narrowed by a search box. Show builds a filtered view of Session.Inventory
 * in _inventory, then Display redraws categories before items, because DisplayCategory settles
 * _selectedCategory, which DisplayInventory filters on. Category buttons and item cells are cloned
 * from hidden templates once, then kept in dictionaries or a pool and reused. Item clicks go to
 * the callback given to Show if there is one, otherwise to the item pop menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;


[AddComponentMenu("")]
public class InventoryWinBaseInternal : MonoBehaviour
{
	/// <summary>
	/// Buttons keyed by category name; an entry is created the first time its name appears, and
	/// after that it is only hidden or shown, never removed.
	/// </summary>
	public Dictionary<string, CategoryItemBaseInternal> CategoryDict = new Dictionary<string, CategoryItemBaseInternal>();
	public Dictionary<string, CategoryItemBaseInternal> SubCategoryDict = new Dictionary<string, CategoryItemBaseInternal>();
	/// <summary>
	/// Pool of item cells; DisplayInventory reuses them from the front and hides the rest.
	/// </summary>
	private List<InventoryItemBaseInternal> _inventoryItems = new List<InventoryItemBaseInternal>();
	private string _selectedCategory = "";
	private string _selectedSubCategory = "";
	
	public RectTransform InventoryWinRect;
	public GameObject OriginalCategoryObj;
	public GameObject OriginalSubCategoryObj;
	public RectTransform CategoryContentRect;
	public ToggleGroup SubCategoryToggleGroup;
	public Scrollbar CategoryScrollbar;
	public GameObject OriginalInventoryObj;
	public RectTransform InventoryContentRect;
	public GridLayoutGroup InventoryContentGLG;
	public Scrollbar InventoryScrollbar;
	public ItemPopMenuBaseInternal ItemPopMenu;
	public SWButtonBaseInternal RefreshBtn;
	public SWInputFieldBaseInternal SearchInput;
	public SWButtonBaseInternal CleanBtn;
	
	private PlayerInventory _inventory = null;
	private Action<PlayerInventoryItem> _itemOnClick;
	private string _fixedCategory = "";
	/// <summary>
	/// Zero means no skeleton filter; SetInventory also treats an item skeleton of zero as a match.
	/// </summary>
	private int _skeletonFilter = 0;
	private string _typeFilter = "";

	public void Init()
	{
		gameObject.transform.position = new UnityEngine.Vector3(50.0f, Screen.height - 80, 0.0f);
		if(PlatformChecks.GetPlatformAppId())
			gameObject.transform.localPosition = UnityEngine.Vector3.zero;
		// Height is the screen height less 420 on screens taller than 760, else 340, capped at
		// 1200, then divided by the canvas scale factor: 1000 gives 580, 2000 gives 1200.
		int height = Screen.height > 760 ? Screen.height - 420 : 340;
		if (height > 1200) height = 1200;
		InventoryWinRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 560f); // fix width
		InventoryWinRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height / UIManager.CanvasScaleFactor);
		
		OriginalInventoryObj.SetActive(false);
		CleanBtn.gameObject.SetActive(!string.IsNullOrEmpty(SearchInput.text));
	}

	public void Show(string fixedCategory = "", Action<PlayerInventoryItem> itemOnClick = null, int skeletonFilter = 0, string typeFilter = "")
	{
		ItemPopMenu.Hide();
		
		_fixedCategory = fixedCategory;
		_itemOnClick = itemOnClick;
		gameObject.SetActive(true);
		transform.SetAsLastSibling();
		
		_skeletonFilter = skeletonFilter;
		_typeFilter = typeFilter;
		// The filtered inventory must exist before SelectCategory, since Display returns early
		// while _inventory is null.
		SetInventory();

		SelectCategory(fixedCategory);
		if (string.IsNullOrEmpty(_fixedCategory))
		{
			Init();
		}
	}

	public void Hide()
	{
		// Filters and callback are cleared so a later Show without arguments lists everything and
		// opens the pop menu on click.
		_skeletonFilter = 0;
		_typeFilter = "";
		_itemOnClick = null;
		gameObject.SetActive(false);
	}

	public void Refresh()
	{
		if(gameObject.activeSelf)
		{
			SetInventory();
			Display();
		}
	}

	public void Display()
	{
		DisplayCategory(_selectedCategory);
		DisplayInventory();
	}

	public void SelectCategory(string category)
	{
		_selectedCategory = category;
		// A new category clears the subcategory so the grid shows the whole category.
		_selectedSubCategory = "";
		Display();
	}

	public void SelectSubCategory(string subcategory)
	{
		//unselect
		if (!string.IsNullOrEmpty(subcategory) || !SubCategoryToggleGroup.AnyTogglesOn())
		{
			_selectedSubCategory = subcategory;
			Display();
		}
	}

	public void ItemOnClick(PlayerInventoryItem item)
	{
		if (_itemOnClick != null)
		{
			_itemOnClick(item);
			ToolTipBaseInternal.Instance.Hide();
			return;
		}
		
		ItemPopMenu.Show(item);
	}

	public void ItemOnDelete(PlayerInventoryItem item)
	{
		// Removes only the first entry with a matching PlayerItemID, then rebuilds the filtered
		// view; the category list is not redrawn.
		for (int i = 0; i < Session.Inventory.Count; i++)
		{
			if (Session.Inventory[i].PlayerItemID == item.PlayerItemID)
			{
				Session.Inventory.RemoveAt(i);
				break;
			}
		}

		SetInventory();
		DisplayInventory();
	}

	public void RefreshBtnOnClick()
	{
		// Stays disabled until the refresh callback runs, so refreshes cannot overlap.
		RefreshBtn.interactable = false;
		Session.Inventory.Refresh(() =>
		{
			Refresh();
			RefreshBtn.interactable = true;
		});
	}

	public void SearchOnSubmit()
	{
		CleanBtn.gameObject.SetActive(!string.IsNullOrEmpty(SearchInput.text));
		DisplayInventory();
	}

	public void CleanBtnOnClicked()
	{
		SearchInput.text = "";
		SearchOnSubmit();
	}

	private void SetInventory()
	{
		// With no filters the window shares Session.Inventory itself; otherwise it fills a new
		// PlayerInventory with matching entries only.
		if (_skeletonFilter == 0 && string.IsNullOrEmpty(_typeFilter))
		{
			_inventory = Session.Inventory;
		}
		else
		{
			_inventory = new PlayerInventory();
			for(var x = 0; x < Session.Inventory.Count(); x++)
			{
				// Skeleton 0 passes any skeleton filter: with filter 2, skeletons 0 and 2 are kept
				// and 3 is dropped; a set type filter must match exactly.
				if (Session.Inventory[x].Skeleton == 0 || _skeletonFilter == 0 || Session.Inventory[x].Skeleton == _skeletonFilter)
				{
					if (string.IsNullOrEmpty(_typeFilter) || Session.Inventory[x].Type == _typeFilter)
						_inventory.Add(Session.Inventory[x]);
				}
			}
		}
	}

	private void DisplayCategory(string categoryStr = "")
	{
		if (_inventory == null) return;

		foreach (var item in CategoryDict.Values)
		{
			item.gameObject.SetActive(false);
		}
		foreach (var item in SubCategoryDict.Values)
		{
			item.gameObject.SetActive(false);
		}

		var allCategory = _inventory.Select(a => a.CategoryOne).Distinct();
		int num = 0;
		foreach (var category in allCategory)
		{
			if (string.IsNullOrEmpty(_fixedCategory) || _fixedCategory == category)
			{
				if (CategoryDict.ContainsKey(category))
				{
					CategoryDict[category].gameObject.SetActive(true);
				}
				else
				{
					// An empty name gets no button, and continue also keeps it out of the row
					// count.
					if (string.IsNullOrEmpty(category)) continue;
					var item = InitCategoryItem(OriginalCategoryObj, category, -1, category);
					CategoryDict.Add(category, item);
				}

				num += 1;
				CategoryDict[category].transform.SetAsLastSibling();

				// An empty categoryStr selects the first category met; reassigning categoryStr
				// stops later ones matching, so at most one is selected and disabled.
				if (categoryStr == "" || categoryStr == category)
				{
					CategoryDict[category].ItemButton.interactable = false;
					//select
					categoryStr = category;
					var allSubCategory = _inventory.Where(a => a.CategoryOne == category).Select(a => a.CategoryTwo).Distinct();
					foreach (var subCategory in allSubCategory)
					{
						if (SubCategoryDict.ContainsKey(subCategory))
						{
							SubCategoryDict[subCategory].gameObject.SetActive(true);
							SubCategoryDict[subCategory].ItemToggle.isOn = subCategory == _selectedSubCategory;
						}
						else
						{
							var item = InitCategoryItem(OriginalSubCategoryObj, subCategory, -1, subCategory);
							SubCategoryDict.Add(subCategory, item);
						}
						SubCategoryDict[subCategory].transform.SetAsLastSibling();
						// Categories and subcategories each add a 25-unit row: 3 categories plus 4
						// subcategories give 175.
						num += 1;
					}
				}
				else
				{
					CategoryDict[category].ItemButton.interactable = true;
				}
			}
		}

		_selectedCategory = categoryStr;
		CategoryContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, num * 25f);
		CategoryScrollbar.value = 1.0f;
		CategoryScrollbar.gameObject.SetActive(CategoryScrollbar.size < 0.99f);
	}
	
	private void DisplayInventory()
	{
		ItemPopMenu.Hide();
		
		if (_inventory == null) return;
		
		// The search text is lowercased in place and compared with lowercased name, description
		// and brand, making the match case-insensitive.
		SearchInput.text = SearchInput.text.ToLower();
		int num = 0;
		for (int i = 0; i < _inventory.Count; i++)
		{
			PlayerInventoryItem inv = _inventory[i];
			if (inv.CategoryOne != _selectedCategory) continue;
			if (!string.IsNullOrEmpty(_selectedSubCategory) && _selectedSubCategory != inv.CategoryTwo) continue;
			if (!string.IsNullOrEmpty(SearchInput.text) && !inv.Name.ToLower().Contains(SearchInput.text) && !inv.Description.ToLower().Contains(SearchInput.text) && !inv.Brand.ToLower().Contains(SearchInput.text)) continue;
			if (inv.Category.Contains("Hidden")) continue;
			
			if (num < _inventoryItems.Count)
			{
				_inventoryItems[num].Init(inv, null, null, null, null);
			}
			else
			{
				AddInventoryItem(inv);
			}
			num += 1;
		}

		// Columns that fit the width, at least one: width 500, cell 100, spacing 10 give 4; 9
		// items then give 9 / 4 + 1 = 3 rows of 110, height 330.
		int colCount = (int) (InventoryContentRect.rect.width / (InventoryContentGLG.cellSize.x + InventoryContentGLG.spacing.x));
		colCount = colCount <= 1 ? 1 : colCount;
		float height = (InventoryContentGLG.cellSize.y + InventoryContentGLG.spacing.y) * (num / colCount + 1);
		
		// Height is computed before this loop because the loop pushes num past the visible count
		// while hiding leftover cells.
		while (num < _inventoryItems.Count)
		{
			_inventoryItems[num].gameObject.SetActive(false);
			num += 1;
		}
		
		InventoryContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
		InventoryScrollbar.value = 1.0f;
	}
	
	private CategoryItemBaseInternal InitCategoryItem(GameObject originalObj, string name, int categoryid = -1, string categorystr = "")
	{
		var obj = Instantiate(originalObj);
		obj.transform.SetParent(originalObj.transform.parent, false);
		CategoryItemBaseInternal item = obj.GetComponent<CategoryItemBaseInternal>();
		if (item != null)
		{
			item.Init(name, categoryid, categorystr);
		}
		return item;
	}
	
	private void AddInventoryItem(PlayerInventoryItem inv)
	{
		var obj = Instantiate(OriginalInventoryObj);
		obj.transform.SetParent(OriginalInventoryObj.transform.parent, false);
		obj.transform.position = OriginalInventoryObj.transform.position;
		InventoryItemBaseInternal item = obj.GetComponent<InventoryItemBaseInternal>();
		if (item != null)
		{
			item.Init(inv, null, null, null, null);
			// Only clones carrying an InventoryItemBaseInternal join the pool.
			_inventoryItems.Add(item);
		}
	}
}
