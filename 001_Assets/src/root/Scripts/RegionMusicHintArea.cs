/// <summary>
/// Kinds of area a region music hint can use: Sphere or Region.
/// </summary>
public enum RegionMusicHintArea
{
    Sphere,
    Region
}
