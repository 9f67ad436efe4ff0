// The grid's public regions as last loaded (quests name their regions from it).
public static partial class Session
{
    public static PublicRegions PublicRegions;
}
