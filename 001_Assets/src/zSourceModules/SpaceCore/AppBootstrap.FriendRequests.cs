/*
 * Forwards a friend request, with its message and callback, unchanged to RequestFriend.
 */
using System;

namespace App
{
    internal static partial class AppBootstrap
    {
        internal static void SendFriendRequest(uint userId, string message, Action<GenericResponse> callback)
        {
            RequestFriend(userId, message, callback);
        }
    }
}
