namespace App {
    internal static partial class PlatformChecks {

        // Before a (new) login: no region, and the host is looked up again.
        internal static void ClearScene() {
            cachedHostUrl = null;
            WorldManager.ClearScene();
        }
    }
}
