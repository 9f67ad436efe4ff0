/*
 * Holds callbacks for network events and per-key tables of user IDs and last messages, which are
 * used to look up avatar properties. Availability always reports true, and the pending count is
 * always zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App
{
    [AddComponentMenu("")]
    internal class EventHub
    {
        internal Action<AvatarUpdate> OnAvatarAdded;
        internal Action<AvatarUpdate> OnAvatarUpdated;
        internal Action<uint> OnAvatarRemoved;
        internal Action<VariableHashtable> OnUpdateReceived;
        internal Action<string, IDictionary<object, object>> OnNamedMessage;
        internal Action<byte, IDictionary<object, object>> OnCodedMessage;
        internal Action<IDictionary<object, object>> OnMessage;
        internal Action<uint> OnPlayerLeft;
        internal Action<uint, string> OnPlayerNamed;
        internal Action<IDictionary<object, object>> OnEventMessage;

        internal static bool IsInitialised;

        protected readonly Dictionary<int, uint> UserIdsByKey = new Dictionary<int, uint>();
        protected readonly Dictionary<int, IDictionary<object, object>> MessagesByKey = new Dictionary<int, IDictionary<object, object>>();
        protected int currentKey = -1;

        private readonly Dictionary<int, AvatarUpdate> avatarUpdatesByKey = new Dictionary<int, AvatarUpdate>();
        private float updateInterval = 3f;
        private float refreshInterval = 3f;

        internal bool IsAvailable
        {
            get
            {
                return true;
            }
        }

        internal int GetPendingCount()
        {
            return 0;
        }

        // An extended avatar property: the value under the accessor in the last message from that avatar's key.
        internal T GetAvatarProperty<T>(uint avatarId, byte accessor)
        {
            IDictionary<object, object> message;
            // Scans every key mapped to the avatar and returns the first value that matches. The
            // order follows the dictionary, so when one avatar has several keys, which message
            // wins is not fixed.
            foreach (KeyValuePair<int, uint> user in UserIdsByKey)
            {
                // The accessor byte is boxed as an int key, so a value stored under a byte key
                // would not match, and a value of the wrong type is skipped rather than cast.
                if (user.Value == avatarId && MessagesByKey.TryGetValue(user.Key, out message) && message.ContainsKey((int)accessor) && message[(int)accessor] is T)
                {
                    return (T)message[(int)accessor];
                }
            }
            // With no match, returns the default of T, for example 0 for int or null for a
            // reference type.
            return default(T);
        }
    }
}
