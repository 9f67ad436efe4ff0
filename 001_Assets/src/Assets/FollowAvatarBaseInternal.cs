/*
 * Every LateUpdate, moves this object to the local avatar's world position plus Offset and copies
 * the avatar's rotation; does nothing while there is no local avatar.
 */
using UnityEngine;

[AddComponentMenu("")]
public class FollowAvatarBaseInternal : MonoBehaviour
{

    public Vector3 Offset;

    public void LateUpdate()
	{
		if(App.WorldManager.GetLocalAvatar() != null)
		{
			this.transform.position = App.WorldManager.GetLocalAvatar().transform.position + this.Offset;
            this.transform.rotation = App.WorldManager.GetLocalAvatar().transform.rotation;
		}
	}

}
