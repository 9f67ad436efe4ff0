/*
 * Each frame, moves and rotates this object to match the avatar registered under PlayerID, raised
 * by an offset derived from that avatar's appearance height.
 */
using UnityEngine;
using App;

[AddComponentMenu("")]
public class FollowPlayerBaseInternal : MonoBehaviour {

	public uint PlayerID;

	public Transform FollowTransform;
	private Vector3 _offset = Vector3.one;

	public void Update()
	{
		// Vector3.one doubles as the not-yet-computed marker, so the lookup repeats every frame
		// until the avatar and its appearance details are available.
		if(FollowTransform == null || _offset == Vector3.one)
		{
			if(WorldManager.avatarComponents.ContainsKey(PlayerID))
			{
				FollowTransform = WorldManager.avatarComponents[PlayerID].transform;
				if(WorldManager.avatarComponents[PlayerID].Appearance != null)
				{
					if(WorldManager.avatarComponents[PlayerID].Appearance.Details != null)
					{
						// A height of 1.5 gives (1.5 - 1) * 1.8 = 0.9 units upward.
						_offset = new Vector3(0, (WorldManager.avatarComponents[PlayerID].Appearance.Details.Appearance.Height - 1.0f) * 1.8f, 0);
					}
				}
			}
		}

		if(FollowTransform != null)
		{
			transform.position = FollowTransform.transform.position + _offset;
			transform.rotation = FollowTransform.transform.rotation;

		}
	}
}
