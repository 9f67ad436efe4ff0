namespace space.ValviVik
{
    /// <summary>
    /// Audience rating of a virtual good, from least to most restricted.
    /// </summary>
    public enum ContentRating
    {
        Everyone,
        Teen,
        Mature,
        Adult,
        Explicit
    }
}
