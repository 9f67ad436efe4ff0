using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        internal static void GetFAQ(Action<FAQ> onFaq)
        {
            Request<FAQ>("faq/", null, onFaq, null);
        }

        /// <summary>
        /// The clothes and attachments of an outfit (suit).
        /// </summary>
        internal static void GetSuitInfo(int suitId, Action<SuitInfo> onSuit)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", suitId);
            Request<SuitInfo>("suit/info/", form, onSuit, null);
        }

        /// <summary>
        /// A page of the jukebox's music library of a category, whose names contain the search text.
        /// </summary>
        internal static void GetLibrary(string category, Action<PlayLib> onLibrary, string search, int count, int offset)
        {
            WWWForm form = new WWWForm();
            form.AddField("category", category ?? "");
            form.AddField("search", search ?? "");
            form.AddField("count", count);
            form.AddField("offset", offset);
            Request<PlayLib>("jukebox/library/", form, onLibrary, null);
        }

        /// <summary>
        /// An activity's (game's) description, settings and the user's level in it.
        /// </summary>
        internal static void GetActivityInfos(int activityId, Action<ActivityInfo> onInfo)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", activityId);
            Request<ActivityInfo>("activity/info/", form, onInfo, null);
        }

        internal static void BidForAuctionItem(int auctionId, int bid, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", auctionId);
            form.AddField("bid", bid);
            Request<GenericResponse>("auction/bid/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }

        /// <summary>
        /// Searches the categories (comma-separated SearchResultType names) from each type's offset (-1: that type is done).
        /// The answer's Offsets are where the next page starts; they are empty once nothing more was found.
        /// </summary>
        internal static void LoadSearchResultList(string categories, string text, Dictionary<SearchResultType, int> offsets, Action<SearchResultList> onResults)
        {
            WWWForm form = new WWWForm();
            form.AddField("categories", categories);
            form.AddField("search", text ?? "");
            form.AddField("offsets", string.Join(",", offsets.Select(o => o.Key + ":" + o.Value)));
            Request<SearchResultList>("search/", form, list =>
            {
                list.Offsets = new Dictionary<SearchResultType, int>();
                if (list.Count > 0)
                    foreach (var offset in offsets)
                    {
                        int found = list.Count(r => r.Type == offset.Key);
                        list.Offsets[offset.Key] = offset.Value < 0 || found == 0 ? -1 : offset.Value + found;
                    }
                onResults(list);
            }, e => onResults(new SearchResultList()));
        }
    }
}
