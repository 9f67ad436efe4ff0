/// <summary>
/// A statue's gender: male, female, or taken from an avatar by ID.
/// </summary>
public enum StatueGender
{
    Male,
    Female,
    UseAvatarID
}
