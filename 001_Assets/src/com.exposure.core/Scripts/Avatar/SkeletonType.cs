/// <summary>
/// IDs of the base skeletons (see Skeletons), compared with the int skeleton IDs of avatars and items.
/// </summary>
public static class SkeletonType
{
    public const int Male = 1;
}
