/// <summary>
/// An enumeration with no values.
/// </summary>
public enum MapState
{
}
