/*
 * Builds a row of hotbar slots by cloning a template object, fills them from the session's
 * comma-separated list of player item ids, and saves that list again whenever an item is placed.
 * Refresh first makes sure the session inventory is loaded, then creates the slots on its first
 * run and only clears and reassigns them on later runs. OnDropItem and IconOnClick index into the
 * slot list, so Refresh (normally through Show) has to have built the slots before either is
 * called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App;
using ValviVik.Teldevik;

#region Class(es)
[AddComponentMenu("")]
public class HotBarBaseInternal : MonoBehaviour
{
    public GameObject OriginalItemObj;

    /// <summary>
    /// Read only on the first Refresh, when the slots are created; changing it later does not add
    /// or remove slots.
    /// </summary>
    public int MaxSlotsNumber = 10;

    List<DropInvItemBaseInternal> _hotbarItemList;

    public void Show()
    {
        gameObject.SetActive(true);
        Refresh();
    }

    public void Refresh()
    {
        // An empty inventory triggers a reload, and Refresh re-enters only if items arrived, so an
        // inventory that stays empty ends after one request instead of looping. The return keeps
        // slots from being filled before the data exists.
        if (Session.Inventory.Count == 0)
        {
            Session.Inventory.Refresh(() =>
            {
                if (Session.Inventory.Count > 0)
                {
                    Refresh();
                }
            });
            return;
        }
        
        int i = 0;

        // Slots are built once. Later refreshes clear every slot first, so a slot whose saved id
        // no longer matches an item stays empty.
        if (_hotbarItemList == null)
        {
            _hotbarItemList = new List<DropInvItemBaseInternal>();

            for (i = 0; i < MaxSlotsNumber; i++)
                AddInventoryItem(i);
        }
        else
        {
            for (i = 0; i < _hotbarItemList.Count; i++)
            {
                _hotbarItemList[i].Init(i, null);
            }
        }

        if (!string.IsNullOrEmpty(Session.HotBarItems))
        {
            if (Session.Inventory != null)
            {
                if (Session.Inventory.Count > 0)
                {
                    // For "12,0,7", slot 0 gets the item whose PlayerItemID is 12 and slot 2 gets
                    // 7. Entries that fail to parse are skipped, and entries past the last slot
                    // are ignored.
                    string[] hotbarItems = Session.HotBarItems.Split(',');

                    for (i = 0; i < _hotbarItemList.Count && i < hotbarItems.Length; i++)
                    {
                        int hotbarItemId = 0;

                        if (int.TryParse(hotbarItems[i], out hotbarItemId))
                        {
                            for (int j = 0; j < Session.Inventory.Count; j++)
                            {
                                // The first inventory item with a matching id wins.
                                if (Session.Inventory[j].PlayerItemID == hotbarItemId)
                                {
                                    _hotbarItemList[i].Init(i, Session.Inventory[j]);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the item into the given slot and saves the hotbar.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="itemInfo"></param>
    public void OnDropItem(int index, PlayerInventoryItem itemInfo)
    {
        string indexStr = "";

        // One pass removes the item from any other slot, places it at index, and appends each
        // slot's id (0 when empty). For slots [5, empty, 9] with 9 dropped at index 0, the result
        // is "9,0,0,". The trailing comma yields an empty last entry, which Refresh skips.
        for (int i = 0; i < _hotbarItemList.Count; i++)
        {
            if (_hotbarItemList[i].InventoryItem.ItemInfo != null)
            {
                if (_hotbarItemList[i].InventoryItem.ItemInfo.PlayerItemID == itemInfo.PlayerItemID)
                {
                    _hotbarItemList[i].Init(i, null);
                }
            }

            if (i == index)
                _hotbarItemList[i].Init(i, itemInfo);

            indexStr += _hotbarItemList[i].InventoryItem.ItemInfo == null ? "0," : _hotbarItemList[i].InventoryItem.ItemInfo.PlayerItemID + ",";
        }

        AppBootstrap.SaveHotBarItems(indexStr, response =>
        {

        });
    }

    /// <summary>
    /// Handelrs click event of icon button
    /// </summary>
    public void IconOnClick()
    {
        // Opens the inventory in a picking mode. The chosen item goes into the first empty slot;
        // if every slot is full, nothing is placed, but the window still closes.
        UIManager.InventoryWin.Show("", itemInfo =>
        {
            for (int i = 0; i < _hotbarItemList.Count; i++)
            {
                if (_hotbarItemList[i].InventoryItem.ItemInfo == null)
                {
                    OnDropItem(i, itemInfo);
                    break;
                }
            }
            UIManager.InventoryWin.Hide();
        }, 0, "");
    }

    /// <summary>
    /// AddInventoryItem link inventortItem instance
    /// </summary>
    /// <param name="index"></param>
    private void AddInventoryItem(int index)
    {
        // The clone is parented beside the template with its local layout kept, then given the
        // template's world position. A clone without the slot component stays active but is not
        // tracked, so the list can hold fewer than MaxSlotsNumber slots.
        GameObject obj = Instantiate(OriginalItemObj);
        obj.transform.SetParent(OriginalItemObj.transform.parent, false);
        obj.transform.position = OriginalItemObj.transform.position;
        obj.SetActive(true);

        DropInvItemBaseInternal script = obj.GetComponent<DropInvItemBaseInternal>();

        if (script != null)
        {
            script.Init(index, null);
            _hotbarItemList.Add(script);
        }
    }
}
#endregion
