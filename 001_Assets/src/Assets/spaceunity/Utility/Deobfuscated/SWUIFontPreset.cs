/// <summary>
/// UI font preset choice; only a default value is defined.
/// </summary>
public enum SWUIFontPreset
{
    Default
}
