/*
 * Keeps an ordered list of chat channels, one of them selected, and shows the selected channel's
 * name in ChannelNameTxt. InitChat and QueueChatMessage add channels not yet listed, ChannelClosed
 * removes one, and ChannelJump cycles through them. Every selection passes through SelectChannel,
 * so the index and the label stay in step. Received messages are stored as text lines and, when a
 * row template is set, also shown as a copied row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class ChatWinBaseInternal : MonoBehaviour
{
	//- Attribute(s)
	public GameObject ChatPanelObj;
	public GameObject ShowChatBtnObj;
	public Text ChannelNameTxt;

	private readonly List<ChatChannel> _channels = new List<ChatChannel>();
	/// <summary>
	/// -1 means no channel is selected.
	/// </summary>
	private int _currentIndex = -1;

	//- Method(s) -
	public void InitChat(ChatChannel channel)
	{
		int index = IndexOf(channel);
		if (index < 0)
		{
			_channels.Add(channel);
			index = _channels.Count - 1;
		}
		SelectChannel(index);
		ShowChatBtnOnClick();
	}

	// The received lines, oldest first ("[time] sender: text").
	public readonly List<string> Messages = new List<string>();

	// A received message: its channel joins the list (the current one stays selected) and its line is kept.
	public void QueueChatMessage(string message, string senderName, uint senderAvatarID, ChatChannel channel, string msgTimeStr)
	{
		if (IndexOf(channel) < 0)
		{
			_channels.Add(channel);
			if (_currentIndex < 0)
				SelectChannel(0);
		}
		string line = message.StartsWith("/me ") ? senderName + " " + message.Substring(4) : senderName + ": " + message;
		Messages.Add(string.IsNullOrEmpty(msgTimeStr) ? line : "[" + msgTimeStr + "] " + line);
		if (OriginalMessageItem != null)
		{
			System.DateTime time;
			System.DateTime.TryParse(msgTimeStr, out time);
			MessageItemBaseInternal item = Instantiate(OriginalMessageItem.gameObject, OriginalMessageItem.transform.parent, false).GetComponent<MessageItemBaseInternal>();
			item.Init(new ChatMessageInfo { Contents = message, Sender = senderName, SenderID = senderAvatarID, Channel = channel, MsgTime = time });
		}
	}

	// The row template of the chat lines (inactive in the prefab).
	public MessageItemBaseInternal OriginalMessageItem;

	public void ChannelClosed(ChatChannel channel)
	{
		int index = IndexOf(channel);
		if (index < 0)
			return;

		_channels.RemoveAt(index);
		// Keeps the same channel selected: if channel 3 is current and channel 1 is removed, the
		// selection becomes 2. Removing the selected channel keeps its index, clamped to the list,
		// so the next channel (or the last one) takes its place.
		SelectChannel(_channels.Count == 0 ? -1 : Mathf.Clamp(_currentIndex > index ? _currentIndex - 1 : _currentIndex, 0, _channels.Count - 1));
	}

	public void ChannelJump(bool forward)
	{
		// Going backward adds Count-1 so the modulo stays non-negative: with 3 channels, index 0
		// goes to 2.
		if (_channels.Count > 0)
			SelectChannel((_currentIndex + (forward ? 1 : _channels.Count - 1)) % _channels.Count);
	}

	public void HideChatBtnOnClick()
	{
		ChatPanelObj.SetActive(false);
		ShowChatBtnObj.SetActive(true);
	}

	public void ShowChatBtnOnClick()
	{
		ChatPanelObj.SetActive(true);
		ShowChatBtnObj.SetActive(false);
	}

	private int IndexOf(ChatChannel channel)
	{
		// Channels match on Type and ID, not on being the same instance.
		return _channels.FindIndex(c => c.Type == channel.Type && c.ID == channel.ID);
	}

	private void SelectChannel(int index)
	{
		_currentIndex = index;
		ChannelNameTxt.text = index < 0 ? "" : _channels[index].Name;
	}
}
