namespace space.ValviVik
{
    /// <summary>
    /// The core content type of a virtual good, which decides how it is validated and processed.
    /// </summary>
    public enum ContentType
    {
        Generic,
        Clothing,
        Furniture,
        Region,
        Gesture,
        Vehicle,
        Pet,
        Game,
        Custom
    }
}
