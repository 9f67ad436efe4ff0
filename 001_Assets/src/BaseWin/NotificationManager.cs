using UnityEngine;

// Sends a notification (friend request, room access, ...) to one user; the receiver handles it in NotificationMsg.ProcessNotification.
public static class NotificationManager
{
    public static void SendNotification(uint receiverId, NotificationMsgType type, string message, string value)
    {
        NotificationMsg msg = new NotificationMsg { Sender = Session.AvatarID, Name = Session.UserName, Type = type, Message = message, Value = value };
        NetworkBaseInternal.SendFabricMessage(false, receiverId, JsonUtility.ToJson(msg));
    }
}
