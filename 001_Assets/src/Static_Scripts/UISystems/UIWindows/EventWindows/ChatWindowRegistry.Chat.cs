namespace App
{
    internal static partial class ChatWindowRegistry
    {
        // The chat window of the main UI, which receives the chat lines.
        internal static ChatWinBaseInternal ChatManager
        {
            get { return UIManager.MainUI != null ? UIManager.MainUI.ChatWin : null; }
        }
    }
}
