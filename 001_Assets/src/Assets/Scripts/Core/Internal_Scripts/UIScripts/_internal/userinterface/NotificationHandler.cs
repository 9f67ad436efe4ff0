namespace App
{
    // Room-member notifications (admin added, access changed, ...) go to the member like any other notification.
    internal static class NotificationHandler
    {
        internal static void AddNotification(uint receiverId, NotificationMsgType type, string message, string value)
        {
            NotificationManager.SendNotification(receiverId, type, message, value);
        }
    }
}
