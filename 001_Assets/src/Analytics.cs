using System.Collections.Generic;
using UnityEngine;

namespace App
{
    /// <summary>
    /// Usage events of this session (session start and length, scene loads), kept on the client.
    /// </summary>
    internal static partial class Analytics
    {
        /// <summary>
        /// Init runs its body only once, so later calls never move the session start or log a
        /// second "Session Start".
        /// </summary>
        private static bool _initialised;
        private static float _sessionStart;
        private static float _sceneLoadStart;

        internal static readonly List<string> Events = new List<string>();

        /// <summary>
        /// Seconds of real time since Init, which keep counting when Time.timeScale is 0. It is
        /// only as current as the last Tick.
        /// </summary>
        internal static float SessionLength { get; private set; }

        internal static void Init()
        {
            if (_initialised)
                return;
            _initialised = true;
            _sessionStart = Time.realtimeSinceStartup;
            Record("Session Start");
        }

        // Once a frame: keeps the session length.
        internal static void Tick()
        {
            SessionLength = Time.realtimeSinceStartup - _sessionStart;
        }

        // A scene load started.
        internal static void RecordSceneLoadStart()
        {
            _sceneLoadStart = Time.realtimeSinceStartup;
            Record("Scene Load Start");
        }

        // A scene load finished.
        internal static void RecordSceneLoadFinish()
        {
            // Time since the last RecordSceneLoadStart, to one decimal: a load of 2.34 s reads
            // "Scene Load Finish (2.3s)".
            Record("Scene Load Finish (" + (Time.realtimeSinceStartup - _sceneLoadStart).ToString("0.0") + "s)");
        }

        private static void Record(string name)
        {
            Events.Add(name);
        }
    }
}
