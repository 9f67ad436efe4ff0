using System;
using System.Xml;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Buys a shop item with Mios, customised with the given data (e.g. a bookmark); the bought item is in the answer.
        /// </summary>
        internal static void BuyCustomisedItem<T>(int itemId, T customisation, Action<BuyGameItemResponse<XmlNode, XmlNode>> onBought) where T : class
        {
            WWWForm form = new WWWForm();
            form.AddField("id", itemId);
            form.AddField("gold", 0);
            // A null customisation is sent as an empty string.
            form.AddField("customization", customisation == null ? "" : Serialize(customisation));
            form.AddField("pattern", 0);
            Request<BuyGameItemResponse<XmlNode, XmlNode>>("shop/buy/", form, r =>
            {
                // Only a response carrying a GameItem reaches onBought. On failure, including a
                // request error, the caller's callback is never called.
                if (r.GameItem != null) onBought(r);
                else Debug.LogWarning("Buying item " + itemId + " failed: not enough Mios, or the item is not for sale.");
            }, null);
        }

        /// <summary>
        /// A shop item's details, the first found of the given IDs; result is "OK" when one was found.
        /// </summary>
        internal static void RequestGameItem<TC, TG>(int[] itemIds, Action<GameItemResponse<TC, TG>> onItem) where TC : class where TG : class
        {
            GetGameItems<TC, TG>(itemIds, r =>
            {
                // The first node with item data wins. Null Nodes or no match gives "NOTFOUND" with
                // a null item.
                var node = r.Nodes == null ? null : r.Nodes.Find(n => n.GameItemNode != null && n.GameItemNode.Data != null);
                onItem(new GameItemResponse<TC, TG> { result = node != null ? "OK" : "NOTFOUND", item = node != null ? node.GameItemNode.Data : null });
            }, false, 0);
        }

        internal static void RequestGameItem<TC, TG>(int itemId, Action<GameItemResponse<TC, TG>> onItem) where TC : class where TG : class
        {
            RequestGameItem<TC, TG>(new[] { itemId }, onItem);
        }

        /// <summary>
        /// An item's patterns.
        /// </summary>
        internal static void RequestItemPatterns(int itemId, Action<GameItemPatterns> onPatterns)
        {
            GetAsset(itemId, onPatterns);
        }

        /// <summary>
        /// An item's icon, preview or texture path as a full URL on the asset server.
        /// </summary>
        internal static string GetItemAssetUrl(string path)
        {
            return GetAssetUrl(path);
        }

        /// <summary>
        /// The user's items of a game.
        /// </summary>
        internal static void RequestGameInventory<TC, TG>(int gameId, Action<GameInventoryResponse<TC, TG>> onItems) where TC : class where TG : class
        {
            GetGameInventory<TC, TG>(gameId, onItems);
        }

        /// <summary>
        /// Saves the data of an item in the user's inventory (by its PlayerGameItemID).
        /// </summary>
        internal static void SaveItemData(int playerItemId, string data, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", playerItemId);
            // Null data is sent as an empty string.
            form.AddField("data", data ?? "");
            // Errors come back through the same callback, with Code 0 and the error text as
            // Message.
            Request<GenericResponse>("inventory/data/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }

        /// <summary>
        /// The shop's items of a game (0: the main shop) in a category, one page.
        /// </summary>
        internal static void RequestGameItems<TC, TG>(int gameId, Action<GameItemsResponse<TC, TG>> onItems, int category, int page) where TC : class where TG : class
        {
            WWWForm form = new WWWForm();
            form.AddField("game", gameId);
            form.AddField("category", category);
            form.AddField("page", page);
            // No error callback is passed, so onItems is not called on a failed request.
            Request<GameItemsResponse<TC, TG>>("shop/items/", form, onItems, null);
        }

        /// <summary>
        /// Crafts a recipe from the given items of the user's inventory (comma-separated PlayerGameItemIDs), which are used up.
        /// </summary>
        internal static void ResolveCrafting(int recipeId, string playerItemIds, Action<GameReward> onReward, Action<GenericResponse> onError)
        {
            WWWForm form = new WWWForm();
            form.AddField("recipe", recipeId);
            // For example "12,15,40".
            form.AddField("items", playerItemIds);
            Request<GameReward>("crafting/resolve/", form, r =>
            {
                // A RewardID of 0 or less counts as failure even when the request succeeded, and
                // the RewardDescription becomes the message. Both failures reach onError with Code
                // 0.
                if (r.RewardID > 0) onReward(r);
                else onError(new GenericResponse { Code = 0, Message = r.RewardDescription });
            }, e => onError(new GenericResponse { Code = 0, Message = e }));
        }

        /// <summary>
        /// Rates a custom item of the user's inventory (1 to 5).
        /// </summary>
        internal static void RateCustomItem(int playerItemId, int score, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", playerItemId);
            // The score is sent unchecked; callers keep it within 1 to 5.
            form.AddField("score", score);
            Request<GenericResponse>("inventory/rate/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }
    }
}
