// Helpers for user content.
public static class Global
{
    // An asset link as a full URL on the asset server.
    public static string FixAssetLink(string url)
    {
        return App.AppBootstrap.GetAssetUrl(url);
    }

    // A short message to the user, as a notice on screen.
    public static void ShowMessage(string message)
    {
        App.HintManager.ShowNotice("", message, Constants.NoticeType.Info);
    }
}
