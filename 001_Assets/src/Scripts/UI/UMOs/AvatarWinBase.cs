/*
 * Shows a chosen avatar in an orbiting camera preview and, for avatars other than the session's
 * own, fills a panel with that avatar's attached items. Show resets the view: it releases focus
 * cameras, starts the orbit and destroys earlier inventory clones, then fetches item data
 * asynchronously. The callback turns each returned item into a clone of a template object. While a
 * target is set, LateUpdate drives the preview each frame; Hide clears the target, which stops
 * that work.
 */
using System.Collections.Generic;
using System.Xml;
using App;
using ValviVik.Teldevik;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class AvatarWinBaseInternal : MonoBehaviour {
    public RectTransform AvatarWinRect;
    //Avatar:
    public PreviewControlBaseInternal PreviewControl;
    private static readonly Vector3 CameraPosition = new Vector3(0, 1, 2);

    //Inventory:
    public Text InventoryTitle;
    public GameObject OriginalInventoryObj;
    public RectTransform InventoryRect;
    public GridLayoutGroup InventoryContentGLG;
    public RectTransform InventoryContentRect;
    public SWButtonBaseInternal SnapshotBtn;

    /// <summary>
    /// Null while the window is closed; LateUpdate and AvatarID both depend on this.
    /// </summary>
    private AvatarComponentBaseInternal _targetAvatar;
    /// <summary>
    /// Last known target position, compared in LateUpdate to detect movement.
    /// </summary>
    private Vector3 _targetAvatarPosition;
    /// <summary>
    /// Clones made by AddInventoryItem, destroyed at the start of the next Show.
    /// </summary>
    private List<ShopInventoryItemBaseInternal> _inventoryItems = new List<ShopInventoryItemBaseInternal>();

    public uint AvatarID {
        get {
            // Yields 0 when no avatar is shown.
            return _targetAvatar != null ? _targetAvatar.AvatarID : 0;
        }
    }

    public void Init() {
        SnapshotBtn.ToolTipText = ValviVik.Teldevik.Utility.Translation.Get("GeneralSnapshot");
    }

    public void Show(AvatarComponentBaseInternal targetAvatar) {
        // A null target only logs, leaving the UI and any previous target unchanged.
        if(targetAvatar == null) {
            Debug.Log("AvatarWin:Show() invalid targetAvatar");
            return;
        }
        FocusCameraBaseInternal.ReleaseAll();
        UIManager.MainUI.Show(false, true, false, true, true);
        UIManager.JukeboxWin.HideTopBar();

        _targetAvatar = targetAvatar;
        // Cached before the orbit starts so LateUpdate retargets only after a real move.
        _targetAvatarPosition = _targetAvatar.transform.position;
        ClothingCoverage.SetPreviewMode(_targetAvatar.transform);
        PreviewControl.InitCameraOrbit(_targetAvatar.gameObject, _targetAvatar.Appearance.Details.Appearance.Height, null);
        InventoryRect.gameObject.SetActive(false);
        foreach(var oldItem in _inventoryItems) {
            // Entries can already be destroyed by Unity, which compares them equal to null.
            if(oldItem != null)
                Destroy(oldItem.gameObject);
        }
        _inventoryItems.Clear();
        gameObject.SetActive(true);

        // The session's own avatar gets no item list, and others only when the Shop value is 1.
        if(targetAvatar.AvatarID != Session.AvatarID) {
            if(Session.Grid.Customization.Shop == 1)
                DisplayOutfits();
        }
    }

    public void Hide() {
        ClothingCoverage.SetPreviewMode(false);
        PreviewControl.DisposalCameraOrbit();
        gameObject.SetActive(false);
        // Without this, LateUpdate would keep calling into the preview after its orbit was
        // disposed.
        _targetAvatar = null;//important

        UIManager.PlayerWin.Hide();
        UIManager.MainUI.Show(true, true, true, true, true);
    }

    public void SnapshotBtnOnClick() {
        gameObject.SetActive(false);
        UIManager.PlayerWin.gameObject.SetActive(false);
        UIManager.PhotoWin.SnapshotAndShow(true);
        ToolTipBaseInternal.Instance.Hide();
    }

    private void DisplayOutfits() {
        var attached = _targetAvatar.Appearance.AttachedItems;
        if(attached != null) {
            if(attached.Count > 0) {
                // IDs follow the dictionary's enumeration order; three attached items give an
                // array of three IDs.
                int[] gameitemIDs = new int[attached.Count];
                var index = 0;
                foreach(var item in attached) {
                    gameitemIDs[index] = item.Key.ItemID;
                    index++;
                }
                AppBootstrap.GetGameItems<XmlNode, XmlNode>(gameitemIDs, 
                //@formatter:off
                (response) => {
                    foreach(var node in response.Nodes) {
                        // Nodes without game item data are skipped silently.
                        if(node.GameItemNode != null) {
                            AddInventoryItem(ItemFactory.ItemInstanceFromXML(node.GameItemNode.Data));
                        }
                    }
                    //@formatter:on
                }, false, 1
                );
            }
        }
    }

    private void AddInventoryItem(PlayerInventoryItem inv) {
        var obj = Instantiate(OriginalInventoryObj);
        // Passing false keeps the clone's local layout, so it sits beside the template under the
        // same parent.
        obj.transform.SetParent(OriginalInventoryObj.transform.parent, false);
        obj.transform.position = OriginalInventoryObj.transform.position;
        var item = obj.GetComponent<ShopInventoryItemBaseInternal>();
        if(item != null) {
            item.Init(inv);
            _inventoryItems.Add(item);
        }
    }

    private void LateUpdate() {
        if(_targetAvatar != null) {
            // TargetUpdate runs only when the avatar has moved, while PreviewUpdate runs every
            // frame.
            if(_targetAvatarPosition != _targetAvatar.transform.position) {
                _targetAvatarPosition = _targetAvatar.transform.position;
                PreviewControl.TargetUpdate();
            }
            PreviewControl.PreviewUpdate();
        }
    }
}
