namespace space.ValviVik
{
    /// <summary>
    /// How far a virtual good may be edited inworld (see the tooltip of VirtualGoodBaseInternal.InworldCustomisation).
    /// </summary>
    public enum CustomisationLevels
    {
        Basic,
        Disallowed,
        Full,
        SourceAccess
    }
}
