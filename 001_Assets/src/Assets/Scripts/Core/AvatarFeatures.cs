namespace App
{
    internal static partial class AvatarFeatures
    {
        // The modern skin shader is too costly on the reduced performance preset.
        internal static bool SupportsSkinShader()
        {
            return !PlatformChecks.UsesReducedPerformancePreset();
        }
    }
}
