/*
 * Moves the local avatar to Destination when it stands on this object, or on demand through
 * FireManually.
 */
using ValviVik.Teldevik;
using UnityEngine;

#region Using Directives

#endregion

[AddComponentMenu("")]
public class TeleportLocalBaseInternal : MonoBehaviour
{
    public Transform Destination;

	/// <summary>
	/// Unlike the proximity trigger, this uses the destination's full rotation.
	/// </summary>
	public void FireManually()
	{
		App.WorldManager.GetLocalAvatarComponent().TeleportTo(Destination.position, Destination.rotation);
	}
	
    public void Update()
    {
        AvatarComponentBaseInternal localAvatar = App.WorldManager.GetLocalAvatarComponent();
		if (localAvatar == null) { return; }
		
        Vector2 primaryPos = new Vector2(transform.position.x, transform.position.z);
        Vector2 avatarPos = new Vector2(localAvatar.transform.position.x, localAvatar.transform.position.z);

        float primaryHeight = transform.position.y;
        float avatarHeight = localAvatar.transform.position.y;

        // Triggers only within 3 units vertically and 0.5 units horizontally; the check runs every
        // frame.
        if (Mathf.Abs(primaryHeight - avatarHeight) < 3) // Between +3 and -3 meters
        {
            if (Vector2.Distance(primaryPos, avatarPos) < 0.5f) // Within 0.5 meters of the teleporter.
            {
                // Preserve the avatar facing. (Rotate around Up)
                Vector3 targetRotation = Destination.transform.rotation.eulerAngles;
				// Only yaw is kept: destination angles (10, 90, 5) become (0, 90, 0).
				targetRotation.x = 0;
				targetRotation.z = 0;
                Quaternion orgAvatarRotation = Quaternion.Euler(targetRotation);
                
				localAvatar.TeleportTo(Destination.transform.position, orgAvatarRotation);
            }
        }
    }
}
