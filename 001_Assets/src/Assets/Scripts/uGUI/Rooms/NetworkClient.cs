// The room window's view of the network: who is here, and notifications to one user.
public static class NetworkClient
{
    public static bool IsOnline(uint userId)
    {
        return App.WorldBook.IsUserIdInSpace(userId);
    }

    public static void SendNotification(uint receiverId, NotificationMsgType type, string message, string value)
    {
        NotificationManager.SendNotification(receiverId, type, message, value);
    }
}
