/// <summary>
/// Reads a platform list as all but those listed, or only those.
/// </summary>
public enum ExclusionBehaviour
{
    AllPlatformsExcept,
    OnlyPlatforms
}
