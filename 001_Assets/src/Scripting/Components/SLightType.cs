/*
 * The kinds a scripted light can take: point, spot, area or directional.
 */
namespace TeldeVik.Scripting.Components
{
    public enum SLightType
    {
        Point,
        Spot,
        Area,
        Directional
    }
}

namespace TeldeVik.Extensions
{
}
