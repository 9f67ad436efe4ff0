namespace App
{
    // Who is in the world right now: a user is "in space" while their avatar is loaded in the current region.
    internal static class WorldBook
    {
        internal static bool IsUserIdInSpace(uint userId)
        {
            return WorldManager.avatarComponents.ContainsKey(userId);
        }
    }
}
