/*
 * Gives the player's avatar a group chat channel while it stands in this trigger. Awake derives
 * the channel ID from the current room ID and AreaName, a player entering requests the channel,
 * and leaving or destroying the zone closes it. _isInChat pairs each request with a single close.
 */
using App;
using UnityEngine;

public class ChatZoneBaseInternal : MonoBehaviour
{
	public string AreaName;

	private bool _isInChat;

	private string _channelID;

	public void OnTriggerEnter(Collider c)
	{
		if (!_isInChat)
		{
			// The collider may sit on a child of the avatar, so the search starts from the
			// hierarchy root.
			AvatarControllerBaseInternal componentInChildren = ((Component)c.transform.root).GetComponentInChildren<AvatarControllerBaseInternal>();
			if (componentInChildren != null && componentInChildren.IsPlayer)
			{
				_isInChat = true;
				ChatService.RequestChannel(ChannelType.Group, _channelID, AreaName);
			}
		}
	}

	public void OnTriggerExit(Collider c)
	{
		if (_isInChat)
		{
			AvatarControllerBaseInternal componentInChildren = ((Component)c.transform.root).GetComponentInChildren<AvatarControllerBaseInternal>();
			if (componentInChildren != null && componentInChildren.IsPlayer)
			{
				_isInChat = false;
				UIManager.MainUI.ChatWin.ChannelClosed(new ChatChannel(ChannelType.Group, AreaName, _channelID));
			}
		}
	}

	public void OnDestroy()
	{
		if (_isInChat)
		{
			_isInChat = false;
			UIManager.MainUI.ChatWin.ChannelClosed(new ChatChannel(ChannelType.Group, AreaName, _channelID));
		}
	}

	private void Awake()
	{
		_isInChat = false;
		if (string.IsNullOrEmpty(AreaName))
		{
			AreaName = "Area Chat";
		}
		_channelID = MD5Wrapper.Md5Sum(WorldManager.GetCurrentRoomId() + AreaName);
	}
}
