namespace App
{
    internal static partial class AvatarFeatures
    {
        // The shader that replaces a skin or clothing shader this platform cannot run.
        internal static string FallbackSkinShader()
        {
            return "ValviVik/Skin/Unified Clothing and Skin";
        }

        // The user is typing in a field: nothing should take the focus away.
        internal static bool HasFocus()
        {
            return PointerUiState.IsChatOn();
        }

        internal static bool IsProductionServer()
        {
            return Session.ProductionServer;
        }

        internal static bool IsVR()
        {
            return PlatformChecks.IsVrActive();
        }

        // Clothes are not morphed to the body sliders on the reduced performance preset.
        internal static bool SkipClothMorphing()
        {
            return PlatformChecks.UsesReducedPerformancePreset();
        }
    }
}
