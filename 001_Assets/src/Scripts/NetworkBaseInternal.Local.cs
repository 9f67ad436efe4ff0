using App;

internal partial class NetworkBaseInternal
{
    // The local client on the network is the logged-in avatar.
    internal static uint LocalClientID
    {
        get { return Session.AvatarID; }
    }

    internal static AvatarComponentBaseInternal LocalPlayer
    {
        get { return WorldManager.GetPlayer(); }
    }
}
