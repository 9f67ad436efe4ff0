/*
 * Turns asset paths into URLs and keeps downloaded images in a cache keyed by URL, in memory and
 * in the temporary cache folder. GetCachedTexture fills a new entry from disk at once, or starts
 * CacheFileRoutine on the shared coroutine runner. That routine fills the entry's bytes later, or
 * drops the entry if the download fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// One entry per asset URL; an entry whose FileData is still null is a download in
        /// progress.
        /// </summary>
        private static readonly Dictionary<string, CachedFile> cachedFiles = new Dictionary<string, CachedFile>();

        internal static string GetUrl(string path)
        {
            return GetAssetUrl(path);
        }

        internal static string GetFullURL(string path)
        {
            return GetAssetUrl(path);
        }

        internal static string GetCategoryImageUrl(string icon)
        {
            return GetAssetUrl(icon);
        }

        /// <summary>
        /// The asset URL of a resource path, with each path segment URL-encoded (spaces and the like).
        /// </summary>
        internal static string EncodeResourceURL(string path)
        {
            string url = GetAssetUrl(path);
            int start = url.IndexOf('/', url.IndexOf("://") + 3);
            if (start < 0)
                return url;
            // Unescaping first keeps segments that are already encoded from being encoded twice:
            // "a%20b" and "a b" both become "a%20b".
            return url.Substring(0, start) + string.Join("/", url.Substring(start).Split('/').Select(s => Uri.EscapeDataString(Uri.UnescapeDataString(s))));
        }

        /// <summary>
        /// The bytes of an image from the file cache (memory, then disk); null while it is not cached yet, in which case it is downloaded
        /// into the cache for the next call.
        /// </summary>
        internal static byte[] GetCachedTexture(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            string url = GetAssetUrl(path);
            CachedFile file;
            if (!cachedFiles.TryGetValue(url, out file))
            {
                // The file name is the URL with every character that is invalid in file names
                // removed.
                string name = string.Concat(url.Split(Path.GetInvalidFileNameChars()));
                file = cachedFiles[url] = new CachedFile { FileUrl = url, FileName = name, FilePath = Path.Combine(Application.temporaryCachePath, name) };
                if (File.Exists(file.FilePath))
                    file.FileData = File.ReadAllBytes(file.FilePath);
                else
                {
                    if (MainMotor == null)
                        MainMotor = CoRoutineExecutorBaseInternal.Build("AppBootstrap");
                    MainMotor.RunRoutine(CacheFileRoutine(file));
                }
            }
            return file.FileData;
        }

        private static IEnumerator CacheFileRoutine(CachedFile file)
        {
            UnityWebRequest request = UnityWebRequest.Get(file.FileUrl);
            yield return request.SendWebRequest();
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogWarning("Could not cache " + file.FileUrl + ": " + request.error);
                // Removing the entry lets the next call start a new download instead of returning
                // null forever.
                cachedFiles.Remove(file.FileUrl);
                yield break;
            }
            file.FileData = request.downloadHandler.data;
            File.WriteAllBytes(file.FilePath, file.FileData);
        }
    }
}
