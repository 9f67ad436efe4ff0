/// <summary>
/// Room lists of the map window; the name is sent to the server as the list type.
/// </summary>
public enum RoomCategory
{
    PublicRoom,
    FriendRoom,
    PrivateRoom
}
