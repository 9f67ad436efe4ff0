/*
 * Holds static friend state: a queue of pending message strings keyed by uint ID, and a list of
 * friend IDs that CollectFriendIds fills from a FriendList response.
 */
using System.Collections.Generic;

namespace App
{
    internal partial class FriendIdRegistry
    {
        public static Dictionary<uint, Queue<string>> PendingMessages = new Dictionary<uint, Queue<string>>();
        public static List<uint> FriendIds = new List<uint>();

        private static void CollectFriendIds(FriendList response)
        {
            if (response.Friends != null)
            {
                for (int i = 0; i < response.Friends.Length; i++)
                {
                    // Each friend ID is cast to uint and appended; nothing here clears the list
                    // first.
                    FriendIds.Add((uint)response.Friends[i].ID);
                }
            }
        }
    }
}
