using System;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;
using InvItem = PlayerInventoryItem;

    [AddComponentMenu("")] //DontShowInAddComponentMenu
    public class InventoryItemBaseInternal : MonoBehaviour
    {

        /// <summary>
        /// The raw image of this inventory item
        /// </summary>
        public RawImage IconImg;
        /// <summary>
        /// The inventory item info
        /// </summary>
        public InvItem ItemInfo;
        /// <summary>
        /// Button container with click functionality
        /// </summary>
        public SWButtonBaseInternal ItemBtn;
        /// <summary>
        /// Optional button 1
        /// </summary>
        public SWButtonBaseInternal ItemBtn1;
        /// <summary>
        /// Optional button 2
        /// </summary>
        public SWButtonBaseInternal ItemBtn2;
        /// <summary>
        /// Optional button 3
        /// </summary>
        public SWButtonBaseInternal ItemBtn3;

        /// <summary>
        /// The clicked delegate 
        /// </summary>
        private Action[] _onClicks;
        /// <summary>
        /// The UI name tag of this inventory item
        /// </summary>
        public Text ItemName;
        /// <summary>
        /// The description of this item
        /// </summary>
        public Text DescriptionTxt;


        /// <summary>
        /// Intialize an inventory item
        /// </summary>
        /// <param name="info">The inventory item info</param>
        /// <param name="onClick">On Click event</param>
        public void Init(InvItem info, Action onClick = null, Action onClick1 = null, Action onClick2 = null,Action onClick3=null)
        {
            ItemInfo = info;
            _onClicks = new Action[4];
            _onClicks[0] = onClick;
            _onClicks[1] = onClick1;
            _onClicks[2] = onClick2;
            _onClicks[3] = onClick3;

            if (ItemBtn1 != null) { ItemBtn1.gameObject.SetActive(onClick1 != null); }
            if (ItemBtn2 != null) { ItemBtn2.gameObject.SetActive(onClick2 != null); }
            if (ItemBtn3 != null)
            {
                ItemBtn3.gameObject.SetActive(onClick3!=null);
            }
            IconImg.gameObject.SetActive(true);
            IconImg.texture = info.Icon2D;
                       
            //The display name of item
            string name = string.IsNullOrEmpty(info.CategoryThree) ? (string.IsNullOrEmpty(info.CategoryTwo) ? info.CategoryOne : info.CategoryTwo) : info.CategoryThree;
            name = !string.IsNullOrEmpty(name) && name != Translation.Get("GeneralOthers") ? name + " - " : "";
            

            //The descripiton of item
            string description =
                "<color=#20638eff>Size: " + (((float)info.SizeKB) / 1024f).ToString("N") + "MB</color>\n" +
               (!string.IsNullOrEmpty(info.Description) ? info.Description : "");

            if (ItemName != null)
                ItemName.text = name + info.Name;

            if (DescriptionTxt != null)
                DescriptionTxt.text = description;      

            //also set the tool tip
            ItemBtn.ToolTipText = "<color=#c31471ff>" + name + info.Name + "</color>\n" + description;
            ItemBtn.ToolTipTexture = IconImg.texture;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Callback to invoke while the item button is clicked.
        /// This will also hide the tooltip and invoke any registered delegate.
        /// </summary>
        public void ItemOnClick(int buttonIndex=0)
        {
            ToolTipBaseInternal.Instance.Hide();

            if (_onClicks != null)
            {
                if (buttonIndex < _onClicks.Length && _onClicks[buttonIndex] != null)
                {
                    _onClicks[buttonIndex]();
                    return;
                }
            }

            if (ItemInfo != null) //clicked item doesn't have valid callback, go with default inventory win callback
                UIManager.InventoryWin.ItemOnClick(ItemInfo);
            
        }

        /// <summary>
        /// Call which will then destroy this instance
        /// </summary>
        public void Dispose()
        {
            DestroyObject(gameObject);
        }
    }
