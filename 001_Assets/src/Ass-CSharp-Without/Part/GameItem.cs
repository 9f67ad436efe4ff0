using System;
using System.IO;
using Ionic.Zip;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

[System.Serializable]
public class GameItem<TCustomisationFormat, TGameItemFormat> 
    where TCustomisationFormat : class
    where TGameItemFormat : class {

    /// <summary>
    /// The ID if this item
    /// </summary>
        public int ItemID;

    /// <summary>
    /// The ID of the parent item if its within a composite Item or device, item packs where one item has multiple configurations. The ItemID that would be passed in this instance is the parent since its the only one in the Inventory the user "Owns".
    /// </summary>
        public int ParentID;

    public int PlayerGameItemID;

        public int Price;
        public int CreditPrice;
        public string Name;
        public string Path;
        public string Category;
        public string CategoryCode;
        public string Brand;
        public string BrandIcon;
        public string Description;
        public string Icon;
        public string Preview;
        public string TypeCode;
        public int Skeleton;
        public int Grid;
        public int RateNumber;
        public int RateScore;
        public int DefaultOrder;
        public int FilesizeInKB;
        public int DeveloperID;
        public string DeveloperName;
        
        /// <summary>
        /// The customization information about this Game Item, the serialized data that will define how it shows up for this user.
        /// </summary>
        public TCustomisationFormat Customization;

        /// <summary>
        /// The type specific game itme data, a serialized set of values that define how this true item behaves singe asset bundles dont do that.
        /// </summary>
        public TGameItemFormat Data;

        /// <summary>
        /// Update this items customizations. So you use the SerializableGameItem instance to edit this objects serializable data, then call this to push the change to the server, and get them resyned everywhere.
        /// </summary>
        /// <param name="callback">Function to call when request has been processed, One paramter of type GenericResponse</param>
        public void Update(Action<GenericResponse> callback = null)
        {
            App.AppBootstrap.UpdateItemInInventory<TCustomisationFormat>(PlayerGameItemID, this.Customization, callback);
        }

        /// <summary>
        /// Deltete this Game Item from the user's Inventory, this will have the same effect as using the UI in Game to remove an item.
        /// </summary>
        /// <param name="callback">Function to call when request has been processed, One paramter of type GenericResponse</param>
        public void Delete(Action<GenericResponse> callback = null)
        {
            App.AppBootstrap.DeleteItemFromInventory(PlayerGameItemID, callback);
        }
}
