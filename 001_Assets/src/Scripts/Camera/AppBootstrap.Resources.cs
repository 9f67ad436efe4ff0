using System;
using System.Linq;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// The asset URL of a resource path, each path segment escaped ("Camera/My Pose" -> ".../Camera/My%20Pose").
        /// </summary>
        internal static string EncodeResourceURL(string path)
        {
            if (path.Contains("://"))
                return path;
            return GetAssetUrl(string.Join("/", path.Split('/').Select(Uri.EscapeDataString)));
        }
    }
}
