using System;
using System.Threading;
using UnityEditor;
using UnityEngine;

// Curator web API calls of the editor tools: Constants.CuratorUrl (or the EditorPrefs "CuratorAddress"), with the creator's API key.
public static partial class SubmissionService
{
    public enum CuratorStatuses
    {
        Pending
    }

    [Serializable]
    public class CuratorItem
    {
        public int id;
        public string product_name;
        public string developer;
        public long gold;
        public long silver;
        public bool released;
        public string status;
    }

    [Serializable]
    private class CuratorItemList
    {
        public CuratorItem[] items;
    }

    private static string ApiUrl
    {
        get { return EditorPrefs.GetString("CuratorAddress", Constants.CuratorUrl) + "api/1/" + (CreatorSettings.Stored == null ? "" : CreatorSettings.Stored.CuratorAPIKey) + "/"; }
    }

    // The account's items; none when the curator can't be reached.
    public static CuratorItem[] GetItems()
    {
        var http = new WWW(ApiUrl + "items");
        while (!http.isDone)
            Thread.Sleep(100);
        if (!string.IsNullOrEmpty(http.error))
        {
            Debug.LogError("Curator items could not be loaded: " + http.error);
            return new CuratorItem[0];
        }
        var list = JsonUtility.FromJson<CuratorItemList>(http.text);
        return list == null || list.items == null ? new CuratorItem[0] : list.items;
    }
}
