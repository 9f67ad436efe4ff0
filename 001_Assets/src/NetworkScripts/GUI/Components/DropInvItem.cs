using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

    [AddComponentMenu("")] //DontShowInAddComponentMenu
    public class DropInvItemBaseInternal : MonoBehaviour, IDropHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// The unique index of this drop item in the drop container - start at 1
        /// </summary>
        public int ItemIndex;
        public Image containerImage;
        /// <summary>
        /// The inventory item
        /// </summary>
        public InventoryItemBaseInternal InventoryItem;

        /// <summary>
        /// Color state for highlight items
        /// </summary>
        private Color normalColor;

        public Color highlightColor = Color.yellow;
        /// <summary>
        /// Use to mark when a frame is complete.
        /// </summary>
        public static int InventoryDropConsumedFrame = -1;

        /// <summary>
        /// Initialize the drop item 
        /// </summary>
        /// <param name="index">The container index</param>
        /// <param name="itemInfo">Optional item we can associated to drop item</param>
        public void Init(int index, PlayerInventoryItem itemInfo = null)
        {
            ItemIndex = index;
            if (itemInfo == null )
            {
                InventoryItem.IconImg.gameObject.SetActive(false);
                InventoryItem.ItemBtn.ToolTipText = Translation.Get("HotBarClickToAdd");
                InventoryItem.ItemBtn.ToolTipTexture = null;
                InventoryItem.ItemInfo = null;
            }
            else
            {
                InventoryItem.IconImg.gameObject.SetActive(true);
                InventoryItem.Init(itemInfo, ItemOnClick);
            }
        }

        /// <summary>
        /// We need to check for this to initialize this unity container color state (requires a separate init and can't be done in awake)
        /// </summary>
        public void OnEnable()
        {
            if (containerImage != null)
            { 
               normalColor = containerImage.color;
            }
        }

        /// <summary>
        /// Call when drop operation occurs on this container
        /// </summary>
        public void OnDrop(PointerEventData data)
        {
            //register this event
            InventoryDropConsumedFrame = Time.frameCount;

            containerImage.color = normalColor;

            //process dropping code
            InventoryItemBaseInternal dropInfo = GetDropItem(data);
            if (dropInfo != null )
            {
                InventoryItem.IconImg.texture = dropInfo.IconImg.texture;
                UIManager.MainUI.HotBar.OnDropItem(ItemIndex, dropInfo.ItemInfo);
                InventoryItem.Init(dropInfo.ItemInfo, ItemOnClick);
            }      
        }

        /// <summary>
        /// Call when pointer hover over this drop item
        /// </summary>
        /// <param name="data"></param>
        public void OnPointerEnter(PointerEventData data)
        {
            if (containerImage == null)
                return;
            var dropItem = GetDropItem(data);
            if (dropItem != null )
                containerImage.color = highlightColor;
        }

        /// <summary>
        /// Call when current pointer hover or outer drop item
        /// </summary>
        /// <param name="data"></param>
        public void OnPointerExit(PointerEventData data)
        {
            if (containerImage == null)
                return;

            containerImage.color = normalColor;
        }

        /// <summary>
        /// Callback while item clicked
        /// </summary>
        public void ItemOnClick()
        {
            ToolTipBaseInternal.Instance.Hide();
            var itemInfo = InventoryItem.ItemInfo;
            if (itemInfo != null) //Pressed a populated drop item
            {
                if (itemInfo.Usable)
                {
                    
                    if (itemInfo.Skeleton>0)
                    {
                        
                        if (itemInfo.Skeleton != App.WorldManager.GetWorldUser().Appearance.Details.Skeleton)
                        {
                            UIAudioBaseInternal.PlayError();
                            App.HintManager.ShowAlert(Translation.Get("InventorySkeletonNotMatch"),
                                Translation.Get("InventorySkeletonNotMatchToUse"), Constants.NoticeType.Warning);
                            return;
                        }
                    }
                    if (itemInfo.Cooldown >= 1) //Not on cooldown
                    {
                        itemInfo.Use();
                        UIManager.InventoryWin.Hide();
                    }
                    else
                    {
                        UIAudioBaseInternal.PlayError();
                        App.HintManager.ShowAlert(Translation.GetDefault("InventoryItemOnCooldown", "Item on cooldown"), Translation.GetDefault("InventoryItemCannotUse", "You cannot use that item right now."), Constants.NoticeType.Warning);
                    }
                }
                //Not Usable Check
                else 
                {
                    if (itemInfo.Cooldown == 0)
                    {
                        App.HintManager.ShowAlert(Translation.GetDefault("InventoryItemDisabled", "Cannot use that item"), Translation.GetDefault("InventoryItemCannotDisabled", "You cannot use that item."), Constants.NoticeType.Warning);
                    }
                    else if (itemInfo.Cooldown < 1)
                    {
                        App.HintManager.ShowAlert(Translation.GetDefault("InventoryItemOnCooldown", "Item on cooldown"), Translation.GetDefault("InventoryItemCannotUse", "You cannot use that item right now."), Constants.NoticeType.Warning);
                    }
                }
                
                
            }
            else // Pressed an empty drop item - this will then show the items window to choose from to populate this drop item
            {

                UIManager.InventoryWin.Show(itemOnClick: selectedItem =>
                {
                    UIManager.MainUI.HotBar.OnDropItem(ItemIndex, selectedItem);
                    UIManager.InventoryWin.Hide();
                });
            }
        }

        /// <summary>
        /// Gets the info from the dropped item 
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private InventoryItemBaseInternal GetDropItem(PointerEventData data)
        {
            var dragObj = data.pointerDrag;
            if (dragObj == null)
                return null;
            var info = dragObj.GetComponent<InventoryItemBaseInternal>();
            return info;
        }

        /// <summary>
        /// Assigns the item info to this drop item, and adds to the Hotbar
        /// </summary>
        /// <param name="itemInfo"></param>
        private void AssignItemToDropItem(PlayerInventoryItem itemInfo)
        {
            UIManager.MainUI.HotBar.OnDropItem(ItemIndex, itemInfo);
            UIManager.InventoryWin.Hide();
        }


    }
