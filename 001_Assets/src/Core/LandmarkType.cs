/// <summary>
/// Kind of a landmark, which picks its map icon and gizmo colour.
/// </summary>
public enum LandmarkType
{
    Area,
    LandingZone,
    Shop,
    Quest,
    Activity,
    Teleport,
    Music
}
