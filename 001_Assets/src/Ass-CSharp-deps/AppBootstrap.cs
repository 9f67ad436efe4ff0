using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Reads the server addresses saved by the login form.
        /// </summary>
        private static void LoadConfiguration()
        {
            BaseUrl = PlayerPrefs.GetString("DBAddress", BaseUrl);
            AssetUrl = PlayerPrefs.GetString("AssetAddress", AssetUrl);
        }

        /// <summary>
        /// The full URL of a web API call, e.g. "login/".
        /// </summary>
        internal static string GetApiUrl(string call)
        {
            return BaseUrl.TrimEnd('/') + "/" + call;
        }

        /// <summary>
        /// The full URL of an asset; absolute URLs are kept.
        /// </summary>
        internal static string GetAssetUrl(string path)
        {
            if (path.Contains("://"))
                return path;
            return AssetUrl.TrimEnd('/') + "/" + path.TrimStart('/');
        }

        internal static string Serialize<T>(T value) where T : class
        {
            return Serialization.XMLSerialize(value);
        }

        internal static T Deserialize<T>(string xml) where T : class
        {
            using (StringReader reader = new StringReader(xml))
                return new XmlSerializer(typeof(T)).Deserialize(reader) as T;
        }

        /// <summary>
        /// Posts a web API call (with the session) and reads the XML answer as T.
        /// </summary>
        internal static void Request<T>(string call, WWWForm form, Action<T> onResponse, Action<string> onError) where T : class
        {
            if (MainMotor == null)
                MainMotor = CoRoutineExecutorBaseInternal.Build("AppBootstrap");
            MainMotor.RunRoutine(RequestRoutine(call, form ?? new WWWForm(), onResponse, onError));
        }

        private static IEnumerator RequestRoutine<T>(string call, WWWForm form, Action<T> onResponse, Action<string> onError) where T : class
        {
            if (!string.IsNullOrEmpty(Session.SessionID))
                form.AddField("session", Session.SessionID);

            BundleLoader loader = new BundleLoader(GetApiUrl(call), form);
            yield return loader.Wait;

            if (!loader.Succeeded)
            {
                Debug.LogWarning("Web call " + call + " failed: " + loader.ErrorMessage);
                if (onError != null)
                    onError(loader.ErrorMessage);
                yield break;
            }

            T response;
            try
            {
                response = Deserialize<T>(loader.Text);
            }
            catch (InvalidOperationException e)
            {
                Debug.LogWarning("Web call " + call + " answered unreadable XML: " + e.Message);
                if (onError != null)
                    onError("Invalid server response");
                yield break;
            }
            onResponse(response);
        }

        /// <summary>
        /// Loads a region's data; the region's ID is -1 when there is no such region.
        /// </summary>
        internal static void LoadRegion(int backgroundId, int instanceId, Action<Region> onLoaded, Action<string> onError)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", backgroundId);
            form.AddField("instance", instanceId);
            Request<Region>("region/load/", form, onLoaded, onError);
        }

        /// <summary>
        /// The logged-in user's balances (the currency fields of a login response).
        /// </summary>
        internal static void GetBalance(Action<LoginResponse> onBalance)
        {
            Request<LoginResponse>("balance/", null, onBalance, null);
        }
    }
}
