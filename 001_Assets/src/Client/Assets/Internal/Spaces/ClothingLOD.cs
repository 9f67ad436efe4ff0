/// <summary>
/// Level of detail of an avatar or clothing mesh, from least to most detailed.
/// </summary>
public enum ClothingLOD
{
    Low,
    Medium,
    High
}
