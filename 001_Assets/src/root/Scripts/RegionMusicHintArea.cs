// Where a music hint applies: within its MaxRange, or over the whole region.
public enum RegionMusicHintArea
{
    Range,
public enum RegionMusicHintArea
{
    Sphere,
    Region
}
