public static partial class Session
{
    /// <summary>
    /// The hotbar's slots: PlayerItemIDs, comma-separated, 0 for an empty slot.
    /// </summary>
    public static string HotBarItems;
}
