/*
 * Previews a bundle by drawing random items from its groups, then lets the player claim the bundle
 * from the inventory. Show collects every positive item ID and a per-group weight total, fetches
 * those game items, and in the callback draws a number of items per group using the weights. The
 * group mode sets the number of draws: Amount by default, a percentage of the total, or a random
 * entry of Amounts. The Get button clears the preview and loads the inventory entry for the stored
 * player item ID. It then lists the returned items, after a confirmation and a deletion when the
 * entry's type code is "MultiSpawn".
 */
using System;
using System.Collections.Generic;
using System.Xml;
using App;
using ValviVik.Teldevik;
using ValviVik.Teldevik.Utility;
using space.ValviVik;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class BundleWinBaseInternal : MonoBehaviour {
    public Text TitleTxt;
    public Text DescriptionTxt;
    public GameObject OriginalItemObj;
    public Button GetBtn;
    public Text CancelBtnTxt;
    private List<SearchResultItemBaseInternal> _itemList;
    private int _playerGameitemID;
    private BundleData _bundleData;

    public void Show(int playerGameitemID, string itemName, BundleData bundleData) {
        _playerGameitemID = playerGameitemID;
        _bundleData = bundleData;
        // The first Show creates the list; later calls dispose the previous preview items.
        if(_itemList == null) {
            _itemList = new List<SearchResultItemBaseInternal>();
        } else {
            CleanItems();
        }

        var list = new List<Int32>();
        float[] total = null;
        if(_bundleData.BundleGroups != null && _bundleData.BundleGroups.Length > 0) {
            total = new float[_bundleData.BundleGroups.Length];
            for(var i = 0; _bundleData.BundleGroups != null && i < _bundleData.BundleGroups.Length; i++) {
                var group = _bundleData.BundleGroups[i];
                total[i] = 0;
                for(var j = 0; group.Items != null && j < group.Items.Length; j++) {
                    // Entries with an ItemID of zero or less are left out of both the request and
                    // the weight total.
                    if(group.Items[j].ItemID > 0) {
                        list.Add(group.Items[j].ItemID);
                        total[i] += group.Items[j].Weight;
                    }
                }

                // In ExactAmounts mode the weight sum is replaced by ModeValue, which then sets
                // the range of the random draw.
                if(group.Mode == BundleGroup.BundleGroupModeType.ExactAmounts)
                    total[i] = group.ModeValue;
            }
        }

        // Without groups or any positive ItemID no request is made, and the window opens with no
        // items.
        if(total != null) {
            if(list.Count > 0) {
                LoadingWinBaseInternal.Instance.Show(false);
                _itemList.Clear();
                AppBootstrap.GetGameItems<XmlNode, XmlNode>(list.ToArray(), (response) => {
                    LoadingWinBaseInternal.Instance.Hide();
                    var rand = new System.Random();
                    for(var i = 0; _bundleData.BundleGroups != null && i < _bundleData.BundleGroups.Length; i++) {
                        var group = _bundleData.BundleGroups[i];
                        var amt = group.Amount;

                        if(group.Mode == BundleGroup.BundleGroupModeType.Percentage) {
                            // Example: a total weight of 10 and a ModeValue of 30 give floor(10 *
                            // 0.3) = 3 draws.
                            amt = Mathf.FloorToInt(total[i] * (group.ModeValue / 100.0f));
                        } else if(group.Mode == BundleGroup.BundleGroupModeType.ExactAmounts) {
                            amt = group.Amounts[rand.Next(0, group.Amounts.Length)];
                        }

                        while(amt > 0) {
                            // Weights are scaled by 100 to work in integers: weights 2 and 3
                            // (total 5) give rnd in 0..499, so rnd <= 200 picks the first item and
                            // rnd <= 500 picks the second.
                            float rnd = rand.Next(0, Mathf.FloorToInt(total[i] * 100));// Random.value * total
                            int t = 0;
                            for(var j = 0; group.Items != null && j < group.Items.Length; j++) {
                                if(group.Items[j].ItemID > 0) {
                                    t += (int)(group.Items[j].Weight * 100);
                                    if(rnd <= t) {
                                        // Adds the fetched item that matches the drawn ID; if none
                                        // matches, nothing is added for this draw.
                                        foreach(var node in response.Nodes) {
                                            if(node.GameItemNode != null && node.GameItemNode.Data.ItemID == group.Items[j].ItemID) {
                                                InitItem(ToResult(node.GameItemNode.Data));
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                            // Each pass uses up one draw, whether or not an item was added.
                            amt--;
                        }
                    }
                }, false, 0);
            }
        }

        TitleTxt.text = itemName;
        DescriptionTxt.text = Translation.Get("BundleWinDesc");
        GetBtn.gameObject.SetActive(true);
        CancelBtnTxt.text = Translation.Get("ButtonCancel");

        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void GetBtnOnClicked() {
        LoadingWinBaseInternal.Instance.Show(false);
        CleanItems();
        // Hiding the button keeps the bundle from being requested a second time.
        GetBtn.gameObject.SetActive(false);
        var ids = _playerGameitemID;
        AppBootstrap.GetGameInventoryByID<XmlNode, XmlNode>(ids, (response) => {
            LoadingWinBaseInternal.Instance.Hide();
            var newIventoryItem = (GameItem<XmlNode, XmlNode>)null;
            var newGameItem = (GameItem<XmlNode, XmlNode>)null;
            foreach(var node in response.Nodes) {
                // If several nodes match, the last one wins.
                if(node.InventoryItemNode.Data.PlayerGameItemID == ids) {
                    newGameItem = node.GameItemNode.Data;
                    newIventoryItem = node.InventoryItemNode.Data;
                }
            }

            if(newGameItem == null || newIventoryItem == null) {
                Debug.LogError("can't get game item & inventory");
                return;
            }
            if(newIventoryItem.TypeCode == "MultiSpawn") {
                // Confirming deletes the bundle item and then lists every returned item; declining
                // just closes the window.
                ConfirmWinBaseInternal.Instance.Show(() => {
                    AppBootstrap.DeleteItemFromInventory(_playerGameitemID, (deleteResponse) => {
                        foreach(var node in response.Nodes) {
                            InitItem(ToResult(node.GameItemNode.Data));
                        }
                    });
                }, Hide, "", Translation.Get("ConfirmMultispawnText"));
            } else {
                foreach(var node in response.Nodes) {
                    InitItem(ToResult(node.GameItemNode.Data));
                }
            }
        });
    }

    private static SearchResultData ToResult(GameItem<XmlNode, XmlNode> item) {
        // Only the type code "InventoryClothing" maps to Clothing; every other type maps to
        // Others.
        return new SearchResultData { ID = item.ItemID, Type = item.TypeCode == "InventoryClothing" ? SearchResultType.Clothing : SearchResultType.Others, Name = item.Name, PreviewUrl = item.Preview, Description = item.Description, Category = item.Category };
    }

    private void InitItem(SearchResultData data) {
        var obj = Instantiate(OriginalItemObj);
        obj.transform.SetParent(OriginalItemObj.transform.parent, false);
        var item = obj.GetComponent<SearchResultItemBaseInternal>();
        if(item != null) {
            item.Init(data, false);
            _itemList.Add(item);
        }
    }

    private void CleanItems() {
        for(var i = 0; i < _itemList.Count; i++) {
            _itemList[i].Dispose();
        }
        _itemList.Clear();
    }
}
