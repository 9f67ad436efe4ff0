/*
 * Creates a Curator item for a virtual good and uploads its zipped package, using a blocking form
 * post signed with the creator's API key. CreateItem must run first because SubmitFile sends
 * vg.ID. CreateItem keeps an existing ID, or takes ResumeID, instead of creating a new item.
 * CuratorRequest.Post returns null on an error or an empty reply, and both callers log that and
 * report failure.
 */
using System;
using System.IO;
using space.ValviVik;
using SpaceDev.EditorOnly;
using UnityEngine;

namespace SpaceComms
{
    // Talks to Curator: creates the item's curator ID, then uploads its package for processing.
    public static class SubmissionService
    {
        /// <summary>
        /// Sent with each submission as bulk 1 or 0.
        /// </summary>
        public static bool BulkUpload;

        [Serializable]
        private class CuratorItemResponse { public int id; public string task; public string message; }

        public static bool CreateItem(VirtualGoodBaseInternal vg)
        {
            // An item that already has an ID is not created a second time.
            if (vg.ID != 0) return true;
            if (vg.ResumeID != 0)
            {
                vg.ID = vg.ResumeID;
                return true;
            }
            var form = new WWWForm();
            form.AddField("name", vg.name);
            form.AddField("type", vg.Type.ToString());
            form.AddField("grid", vg.GridID);
            var res = CuratorRequest.Post<CuratorItemResponse>("api/items/create", form);
            if (res == null || res.id == 0)
            {
                Debug.LogError("Curator refused to create the item: " + (res == null ? "no response" : res.message));
                return false;
            }
            vg.ID = res.id;
            return true;
        }

        public static string SubmitFile(VirtualGoodBaseInternal vg, string zipFile, ContentType type)
        {
            var form = new WWWForm();
            form.AddField("id", vg.ID);
            form.AddField("type", type.ToString());
            form.AddField("bulk", BulkUpload ? 1 : 0);
            form.AddBinaryData("file", File.ReadAllBytes(zipFile), Path.GetFileName(zipFile), "application/zip");
            var res = CuratorRequest.Post<CuratorItemResponse>("api/items/submit", form);
            if (res == null || string.IsNullOrEmpty(res.task))
            {
                Debug.LogError("Curator refused the submission of item " + vg.ID + ": " + (res == null ? "no response" : res.message));
                return null;
            }
            Debug.Log("Submitted item " + vg.ID + " to Curator, task " + res.task);
            return res.task;
        }
    }
}

namespace SpaceDev.EditorOnly
{
    // A blocking Curator API call signed with the creator's API key (editor tools run it on the main thread).
    public static class CuratorRequest
    {
        public static string BaseUrl { get { return UnityEditor.EditorPrefs.GetString("CuratorAddress", Constants.CuratorUrl); } }

        public static T Post<T>(string call, WWWForm form) where T : class
        {
            // An empty key is sent when no creator settings are stored.
            form.AddField("key", CreatorSettings.Stored == null ? "" : CreatorSettings.Stored.CuratorAPIKey);
            var http = new WWW(BaseUrl + call, form);
            // Blocks the calling thread in 50 ms steps until the request completes.
            while (!http.isDone)
                System.Threading.Thread.Sleep(50);
            if (!string.IsNullOrEmpty(http.error) || string.IsNullOrEmpty(http.text))
            {
                Debug.LogError("Curator call " + call + " failed: " + http.error);
                return null;
            }
            // Fields missing from the reply keep their defaults, which the callers read as id 0 or
            // no task, meaning refused.
            return JsonUtility.FromJson<T>(http.text);
        }
    }
}
