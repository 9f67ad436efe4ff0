using ValviVik.Teldevik.Interface.Translation;

namespace App
{
    // A window that shows notices: the classic notice list or the modern (VR) toast.
    internal interface IWindowHost
    {
        void Notify(string title, string description, Constants.NoticeType type = Constants.NoticeType.Info);

        void Notify(TranslatableString title, TranslatableString description, Constants.NoticeType type = Constants.NoticeType.Info);
    }

    internal static partial class ChatWindowRegistry
    {
        internal static IWindowHost Wint;

        internal static NoticeWinBaseInternal NoticeWin;
    }
}
