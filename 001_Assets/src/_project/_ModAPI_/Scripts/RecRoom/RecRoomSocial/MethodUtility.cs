namespace UnityAPI
{
    // Mod-facing helpers: the main menu's shown state, which the menu host reads and sets when it opens the menu.
    public static class MethodUtility
    {
        public static bool MainMenuVisible;

        public static void HideMainMenu()
        {
            MainMenuVisible = false;
        }
    }
}
