/*
 * Drives one row of the friends list, which shows either a friend or a pending friend request.
 * SetFriendInfo fills the row and moves it to the end of its parent, so rows appear in the order
 * they are filled. The request overload also stores the request ID that ButtonOnClick checks. On
 * click, a positive FriendId opens the player window, and a stored request ID opens an
 * accept/decline dialog. That dialog's callbacks move or hide the row and pass the answer to
 * AppBootstrap.
 */
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using App;

[AddComponentMenu("")]
public class FriendItemBaseInternal : MonoBehaviour
{
	public RawImage HeadImg;
	public Text NameTxt;
	public Text IntimityTxt;
	public GameObject OnlineStatusObj;

	public int FriendId;
	/// <summary>
	/// Set only by the FriendRequest overload; the Friend overload resets it to 0, so clicking a
	/// plain friend row never opens the dialog.
	/// </summary>
	int _friendRequestId;

	public void ButtonOnClick()
	{
		// Both branches can run for one click when a request row has a positive FriendId.
		if (FriendId > 0)
		{
			UIManager.PlayerWin.Show((uint)FriendId);
		}

		if (_friendRequestId > 0)
		{
			ConfirmWinBaseInternal.Instance.Show(
				() =>
				{
					transform.SetSiblingIndex(1);
					AppBootstrap.AcceptFriendRequest((uint)FriendId, _friendRequestId);
				},
				() =>
				{
					gameObject.SetActive(false);
					// Zeroing FriendId detaches the hidden row from that user.
					FriendId = 0;
					AppBootstrap.DeclineFriendRequest(_friendRequestId);
				},
				"",
				Translation.Get("ConfirmFriendRequest", new[] { NameTxt.text }),
				Translation.Get("ButtonAccept"),
				Translation.Get("ButtonDecline")
				);
		}
	}

	public void SetFriendInfo(Friend friendInfo, bool isOnline)
	{
		if (friendInfo != null)
		{
			FriendId = friendInfo.ID;
			_friendRequestId = 0;
			NameTxt.text = friendInfo.Name;
			// For an ID of 0 or below, only the name is shown; intimity, avatar and online status
			// are left as they were.
			if (friendInfo.ID > 0)
			{
				IntimityTxt.text = friendInfo.Intimity.ToString();
				if (!string.IsNullOrEmpty(friendInfo.PictureURL))
				{
					AssetLoader.LoadTexture(friendInfo.PictureURL, texture =>
					{
						HeadImg.texture = texture;
					}, false, true, false);
				}
				else
				{
					HeadImg.texture = AssetLoader.LoadTexture("Interface/MissingProfile");
				}
				OnlineStatusObj.SetActive(isOnline);
			}
			gameObject.SetActive(true);
			transform.SetAsLastSibling();
		}
	}

	public void SetFriendInfo(FriendRequest friendInfo, bool isOnline)
	{
		if (friendInfo != null)
		{
			FriendId = friendInfo.ID;
			_friendRequestId = friendInfo.RequestID;
			NameTxt.text = friendInfo.Name;
			if (friendInfo.ID > 0)
			{
				IntimityTxt.text = "0";
				if (!string.IsNullOrEmpty(friendInfo.PictureURL))
				{
					AssetLoader.LoadTexture(friendInfo.PictureURL, texture =>
					{
						HeadImg.texture = texture;
					}, false, true, false);
				}
				else
				{
					HeadImg.texture = AssetLoader.LoadTexture("Interface/MissingProfile");
				}
				OnlineStatusObj.SetActive(isOnline);
			}
			gameObject.SetActive(true);
			transform.SetAsLastSibling();
		}
	}

	public void Dispose()
	{
		DestroyObject(gameObject);
	}
}
