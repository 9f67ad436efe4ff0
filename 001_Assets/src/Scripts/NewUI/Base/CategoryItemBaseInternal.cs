/*
 * A button or toggle entry in a category list that sends its selection to one of several windows,
 * chosen by which word the GameObject's name contains: "Goal", "Quest" or "Shop", and the
 * inventory window otherwise. An entry with no toggle is a top-level category and an entry with a
 * toggle is a subcategory. Init must run first, because it sets the id, the string and the
 * optional callback that the click handlers forward. The callback always runs before the window is
 * told.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[AddComponentMenu("")]
public class CategoryItemBaseInternal : MonoBehaviour
{
    public UnityEngine.UI.Button		ItemButton;
    public UnityEngine.UI.Toggle		ItemToggle;
    public UnityEngine.UI.Text          NameTxt;

    private System.Action<string, int>  _itemOnClicked;

    public int      CategoryId	= -1;
    public string   CategoryStr	= "";

    public void ButtonOnClick()
    {
        // Category
        if (ItemToggle == null)
        {
            // The selected category's button is made non-interactable, so it cannot be clicked
            // again while it stays that way.
            ItemButton.interactable = false;

            if (_itemOnClicked != null)
            {
                _itemOnClicked(CategoryStr, CategoryId);
            }

            // The name checks run in this order and the first match wins, so a name containing
            // both "Goal" and "Shop" goes to the goals panel.
            if (gameObject.name.Contains("Goal"))
            {
                UIManager.PlayerWin.GoalsPanel.SelectCategory(CategoryId);
            }
            else if (gameObject.name.Contains("Quest"))
            {
                UIManager.QuestsWin.SelectCategory(CategoryId);
            }
            else if (gameObject.name.Contains("Shop"))
            {
                // -1 is the default id from Init, and then the shop is selected by string; any
                // other id is cast to Constants.Type and the shop is shown for that type.
                if (CategoryId == -1)
                {
                    UIManager.ShopWin.SelectCategory(CategoryStr);
                }
                else
                {
                    UIManager.ShopWin.Show((Constants.Type)CategoryId, null);
                }
            }
            else
            {
                UIManager.InventoryWin.SelectCategory(CategoryStr);
            }
        }
        // SubCategory
        else
        {
            // A button click on a subcategory flips the toggle and then runs the same handling as
            // a direct toggle click.
            ItemToggle.isOn = !ItemToggle.isOn;
            ToggleOnClick();
        }
    }

    public void ToggleOnClick()
    {
        // Turning the toggle on selects this subcategory. Turning it off clears the selection with
        // "" and -1. The quest window takes the id and the other windows take the string.
        if (ItemToggle.isOn)
        {
            if (_itemOnClicked != null)
            {
                _itemOnClicked(CategoryStr, CategoryId);
            }

            if (gameObject.name.Contains("Goal"))
            {
                UIManager.PlayerWin.GoalsPanel.SelectSubCategory(CategoryStr);
            }
            else if (gameObject.name.Contains("Quest"))
            {
                UIManager.QuestsWin.SelectSubCategory(CategoryId);
            }
            else if (gameObject.name.Contains("Shop"))
            {
                UIManager.ShopWin.SelectSubCategory(CategoryStr);
            }
            else
            {
                UIManager.InventoryWin.SelectSubCategory(CategoryStr);
            }
        }
        else
        {
            if (_itemOnClicked != null)
            {
                _itemOnClicked("", -1);
            }

            if (gameObject.name.Contains("Goal"))
            {
                UIManager.PlayerWin.GoalsPanel.SelectSubCategory("");
            }
            else if (gameObject.name.Contains("Quest"))
            {
                UIManager.QuestsWin.SelectSubCategory(-1);
            }
            else if (gameObject.name.Contains("Shop"))
            {
                UIManager.ShopWin.SelectSubCategory("");
            }
            else
            {
                UIManager.InventoryWin.SelectSubCategory("");
            }
        }
    }

	public void Init(string name, int categoryid = -1, string categorystr = "")
	{
		NameTxt.text = name;
		CategoryId = categoryid;
		// An empty or null categorystr falls back to the display name, so Init("Weapons") gives
		// CategoryStr "Weapons" and CategoryId -1.
		CategoryStr = string.IsNullOrEmpty(categorystr) ? name : categorystr;
        gameObject.SetActive(true);
	}
        
	/// <summary>
	/// Same as the other Init, but it also stores a callback that receives (CategoryStr,
	/// CategoryId) on selection, or ("", -1) when a subcategory is turned off.
	/// </summary>
	public void Init(string name, System.Action<string, int> itemOnClicked, int categoryid = -1, string categorystr = "")
	{
        _itemOnClicked = itemOnClicked;
        NameTxt.text = name;
		CategoryId = categoryid;
		CategoryStr = string.IsNullOrEmpty(categorystr) ? name : categorystr;
        gameObject.SetActive(true);
	}

	public void Dispose()
	{
		DestroyObject(gameObject);
	}


}
