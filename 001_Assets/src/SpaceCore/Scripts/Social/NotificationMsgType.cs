/*
 * Serializable notification kinds: mail, friend requests and removals, and room access events.
 */
using System;

[Serializable]
public enum NotificationMsgType
{
    MailReceived,
    FriendRequested,
    FriendRemoved,
    RoomAccessRequest,
    RoomAccessChanged,
    RoomAccessBlocked
}
