/// <summary>
/// Gender of a skeleton or avatar; the values match the IDs of the base skeletons (0 unisex, 1 male, 2 female).
/// </summary>
public enum Gender
{
    Unknown = 0,
    Male = 1,
    Female = 2
}
