/// <summary>
/// The kind of water volume: plain water, or water one can swim in.
/// </summary>
public enum WaterVolumeType
{
    Water,
    Swimmable
}
