using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Buys a shop item with Gold (byGold) or Mios, optionally customised or in a pattern; the bought item is in the answer.
        /// </summary>
        internal static void BuyItem<TC, TG>(int itemId, bool byGold, TC customisation, Action<BuyGameItemResponse<TC, TG>> onBought, Action<GenericResponse> onError, string message, int patternId)
            where TC : class where TG : class
        {
            WWWForm form = new WWWForm();
            form.AddField("id", itemId);
            form.AddField("gold", byGold ? 1 : 0);
            form.AddField("customization", customisation == null ? "" : Serialize(customisation));
            form.AddField("message", message ?? "");
            form.AddField("pattern", patternId);
            Request<BuyGameItemResponse<TC, TG>>("shop/buy/", form, r =>
            {
                if (r.GameItem != null) onBought(r);
                else onError(new GenericResponse { Code = 0, Message = "The purchase failed: not enough " + (byGold ? "Gold" : "Mios") + ", or the item is not for sale." });
            }, e => onError(new GenericResponse { Code = 0, Message = e }));
        }
    }
}
