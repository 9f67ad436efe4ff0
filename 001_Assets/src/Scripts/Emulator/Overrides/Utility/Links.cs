/*
 * Static holder for asset and backend base URLs; the private setters let only this class assign
 * them.
 */
using System;
using Object = UnityEngine.Object;

namespace App
{
    internal static class Endpoints
    {
        public static string AssetBaseURL { get; private set; }
        public static string BackendBaseURL { get; private set; }
    }
}
