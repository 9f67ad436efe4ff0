using System.Collections.Specialized;
using System.Net;
using System.Text;
using SpaceDev.EditorOnly;
using UnityEngine;

// Reserves a region's portal URL (go.region-portal.example/<url>) for a region item through the Curator API.
public static class RegionServiceManager
{
    [System.Serializable]
    private class AllocateResponse { public int id; public string[] errors; }

    // True when the URL was reserved; allocatedId is the region ID given, errors what the server refused (a WebException goes to the caller).
    public static bool Allocate(string apiKey, string email, int itemId, string url, ref int allocatedId, ref string[] errors)
    {
        using (var web = new WebClient())
        {
            var form = new NameValueCollection { { "key", apiKey }, { "email", email }, { "item", itemId.ToString() }, { "url", url } };
            var res = JsonUtility.FromJson<AllocateResponse>(Encoding.UTF8.GetString(web.UploadValues(CuratorRequest.BaseUrl + "api/regions/allocate", form)));
            allocatedId = res == null ? 0 : res.id;
            errors = res == null || res.errors == null ? new string[0] : res.errors;
            return allocatedId != 0 && errors.Length == 0;
        }
    }
}
