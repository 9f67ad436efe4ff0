using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// The patterns (texture variations) of a clothing item.
        /// </summary>
        internal static void GetAsset(int itemId, Action<GameItemPatterns> onPatterns)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", itemId);
            Request<GameItemPatterns>("item/patterns/", form, onPatterns, e => onPatterns(new GameItemPatterns()));
        }

        /// <summary>
        /// The logged-in user's items that belong to a game (activity).
        /// </summary>
        internal static void GetGameInventory<TC, TG>(int gameId, Action<GameInventoryResponse<TC, TG>> onInventory) where TC : class where TG : class
        {
            WWWForm form = new WWWForm();
            form.AddField("game", gameId);
            Request<GameInventoryResponse<TC, TG>>("game/inventory/", form, onInventory, null);
        }

        /// <summary>
        /// Shop items by their IDs, each with the user's copy of it if owned (inventoryOnly: only owned ones; skeleton: 0 any).
        /// </summary>
        internal static void GetGameItems<TC, TG>(int[] itemIds, Action<GameItemNodesResponse<TC, TG>> onItems, bool inventoryOnly, int skeleton) where TC : class where TG : class
        {
            WWWForm form = new WWWForm();
            form.AddField("ids", string.Join(",", itemIds));
            form.AddField("owned", inventoryOnly ? 1 : 0);
            form.AddField("skeleton", skeleton);
            Request<GameItemNodesResponse<TC, TG>>("items/get/", form, onItems, null);
        }

        /// <summary>
        /// An item of the user's inventory (by PlayerGameItemID) with its shop item, and the items it contains (a bundle's).
        /// </summary>
        internal static void GetGameInventoryByID<TC, TG>(int playerGameItemId, Action<GameItemNodesResponse<TC, TG>> onItems) where TC : class where TG : class
        {
            WWWForm form = new WWWForm();
            form.AddField("id", playerGameItemId);
            Request<GameItemNodesResponse<TC, TG>>("inventory/get/", form, onItems, null);
        }

        /// <summary>
        /// Deletes an item the user made (a custom item) from the user's inventory.
        /// </summary>
        internal static void DeleteCustomItem(int playerItemId, Action<GenericResponse> callback)
        {
            DeleteItemFromInventory(playerItemId, callback);
        }
    }
}

[Serializable]
[XmlRoot("GameItemNodes")]
public class GameItemNodesResponse<TC, TG> where TC : class where TG : class
{
    public string AssetURL;
    [XmlArrayItem("Node")]
    public List<GameItemNodePair<TC, TG>> Nodes;
}

// A shop item and the user's copy of it (InventoryItemNode is null when not owned).
[Serializable]
public class GameItemNodePair<TC, TG> where TC : class where TG : class
{
    public GameItemDataNode<TC, TG> GameItemNode;
    public GameItemDataNode<TC, TG> InventoryItemNode;
}

[Serializable]
public class GameItemDataNode<TC, TG> where TC : class where TG : class
{
    public GameItem<TC, TG> Data;
}
