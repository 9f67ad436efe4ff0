/// <summary>
/// Five audio categories: Ambient, Music, SFX, UI and VOIP.
/// </summary>
public enum AudioVolume
{
    Ambient,
    Music,
    SFX,
    UI,
    VOIP
}
