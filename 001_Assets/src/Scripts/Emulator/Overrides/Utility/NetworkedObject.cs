using UnityEngine;

// An object spawned for everyone in the region (NetworkedObjectManager): who spawned it, its message channel and its item.
[AddComponentMenu("")]
public class NetworkedObject : MonoBehaviour
{
    public string ItemIdentifier;
    public uint OwnerID;
    public MessageChannel Channel;

    public void AssignDetails(Position position, Quaternion rotation, uint ownerId, MessageChannel channel)
    {
        transform.position = position.Vector;
        transform.rotation = rotation;
        OwnerID = ownerId;
        Channel = channel;
    }
}
