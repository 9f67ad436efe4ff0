/*
 * Static bootstrap state made of URLs, loading flags, a current state and a coroutine runner, set
 * up once by the static constructor.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Networking;

namespace App
{
    internal static partial class AppBootstrap
    {
        public static string BaseUrl;

        public static string AssetUrl;

        public static string LoginUrl;

        public static string SiteUrl;

        public static bool IsInitialised;
        public static bool IsLoading;

        public static int CurrentState;

        private static string UsedLocalHttp;

        private static CoRoutineExecutorBaseInternal MainMotor;

        /// <summary>
        /// Runs once, on first use of AppBootstrap: it loads configuration first, then resets both
        /// flags and sets CurrentState to -1.
        /// </summary>
        static AppBootstrap()
        {
            LoadConfiguration();

            IsInitialised = false;
            IsLoading = false;
            CurrentState = -1;

            if (UnityEngine.Application.isEditor == false)
                UnityEngine.Application.Quit();
        }

        internal static string GetBaseUrl() => BaseUrl;

        /// <summary>
        /// Groups a file's name, URL, local path and raw bytes in one record.
        /// </summary>
        private class CachedFile
        {
            public string FileName;
            public string FileUrl;
            public string FilePath;
            public byte[] FileData;
        }

        /// <summary>
        /// Card types carry explicit values 0 to 3, so stored ints map to them by number.
        /// </summary>
        [Serializable]
        public enum PaymentCardType
        {
            Visa = 0,
            MasterCard = 1,
            Discover = 2,
            Amex = 3
        }
    }

}
