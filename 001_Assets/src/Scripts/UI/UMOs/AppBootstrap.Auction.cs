using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// One page of auctions; mode is "allauctions", "mybids" or "myauctions", a page size of 0 means all.
        /// </summary>
        internal static void GetAuctionList(Action<AuctionList> onList, string mode, string search, int pageSize, int page)
        {
            WWWForm form = new WWWForm();
            form.AddField("mode", mode);
            form.AddField("search", search ?? "");
            form.AddField("pagesize", pageSize);
            form.AddField("page", page);
            Request<AuctionList>("auction/list/", form, onList, null);
        }
    }
}
