/// <summary>
/// The room surface a material is for: floor, wall or ceiling.
/// </summary>
public enum RoomMaterialType
{
    Floor,
    Wall,
    Ceiling
}
