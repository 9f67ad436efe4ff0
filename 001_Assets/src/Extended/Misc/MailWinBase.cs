/*
 * Runs the mail window, which has an inbox view and a compose view. The inbox mirrors Session.Mail
 * into a list of MailItemBaseInternal rows cloned from a template, reusing rows and destroying the
 * surplus. The compose view builds a recipient dropdown from the friend list and takes an optional
 * inventory attachment with a price. Each successful send or delete calls Show again, which
 * reloads the mailbox and redraws the inbox.
 */
using System;
using System.Collections.Generic;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class MailWinBaseInternal : MonoBehaviour
{
	public Button SendMailBtn;

	public GameObject InboxTitlebarObj;

	public GameObject InboxPanelObj;

	public GameObject OriginalMailItemObj;

	public Scrollbar MailScrollbar;

	public GridLayoutGroup InboxGridGroup;

	public RectTransform InboxGridGroupRect;

	public GameObject SendPanelObj;

	public SWDropDownListBaseInternal FriendsDropDown;

	public InputField ContentInput;

	public RawImage AttachmentImg;

	public GameObject PriceObj;

	public Toggle MiosToggle;

	public Toggle CreditsToggle;

	public InputField PriceInput;

	public Text AttachmentNameTxt;

	public Text AttachmentTip;

	/// <summary>
	/// The inventory item picked via AttachBtnOnClick; null means plain mail, and it controls
	/// whether the price panel is shown.
	/// </summary>
	private PlayerInventoryItem _attachment;

	/// <summary>
	/// Rows in the same order as Session.Mail.Messages; Display keeps the count equal to the
	/// message count.
	/// </summary>
	private List<MailItemBaseInternal> _mailItems = new List<MailItemBaseInternal>();

	public void Show()
	{
		base.gameObject.SetActive(true);
		this.ShowInbox();
		// The cached mailbox is drawn first by ShowInbox, then drawn again once the reload
		// finishes.
		Session.LoadMailBox(delegate
		{
			this.Display();
		});
	}

	public void ShowSendMail(int receiverId)
	{
		base.gameObject.SetActive(true);
		// Moved last among its siblings so the compose window renders above the other UI.
		base.transform.SetAsLastSibling();
		this.SendMailBtnOnClick(receiverId);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void ShowInbox()
	{
		this.InboxTitlebarObj.SetActive(true);
		this.InboxPanelObj.SetActive(true);
		this.SendPanelObj.SetActive(false);
		this.Display();
	}

	public void SendMailBtnOnClick(int receiverId = -1)
	{
		this.InboxTitlebarObj.SetActive(false);
		this.InboxPanelObj.SetActive(false);
		this.SendPanelObj.SetActive(true);
		this.DisplayAttachment();
		// The friend list is fetched only when not yet loaded; the dropdown is then filled in the
		// callback, with the same preselected ID.
		if (Session.FriendList == null || Session.FriendList.Friends == null)
		{
			Session.LoadFriendList(delegate
			{
				this.DisplayFriendsList(receiverId);
			});
			return;
		}
		this.DisplayFriendsList(receiverId);
	}

	public void Display()
	{
		int num = 0;
		if (Session.Mail != null && Session.Mail.Messages != null)
		{
			foreach (MailMessage current in Session.Mail.Messages)
			{
				// Existing rows are reused in order and new ones cloned only past the end: 3 rows
				// and 5 messages reuse 3 and clone 2.
				if (num >= this._mailItems.Count)
				{
					this.InitMailItem(current);
				}
				else
				{
					this._mailItems[num].Show(current);
				}
				num++;
			}
		}
		// Leftover rows are destroyed from the end of the used range: 5 rows and 2 messages
		// destroy rows 2 to 4.
		while (num < this._mailItems.Count)
		{
			this._mailItems[num].Dispose();
			this._mailItems.RemoveAt(num);
		}
		// Content height is one cell per row: cell height 40 and 5 rows give 200.
		float y = this.InboxGridGroup.cellSize.y;
		float height = y * (float)this._mailItems.Count;
		this.InboxGridGroupRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
		// The scrollbar is shown only when its handle covers less than the whole track, that is
		// when the rows overflow the view.
		this.MailScrollbar.gameObject.SetActive(this.MailScrollbar.size < 1f);
	}

	public void ReadMail(MailMessage message)
	{
	}

	public void DeleteMail(MailMessage message)
	{
		ConfirmWinBaseInternal.Instance.Show(delegate
		{
			// The delete request is sent only after the user confirms; a server error is shown in
			// a dialog.
			App.AppBootstrap.DeleteMail(message.ID, delegate(GenericResponse r)
			{
				if (r.Error)
				{
					InfoWinBaseInternal.Show(r.Message, "", "", null);
				}
				else
				{
					UIManager.MailWin.Show();
				}
			});
		}, null, "", Translation.Get("ConfirmMessageDelete"), Translation.Get("ButtonDelete"), "", "", 0, 0, "");
	}

	public void ReplyMail(MailMessage message)
	{
		this.ContentInput.text = "";
		// Reply clears the text and opens compose with the sender preselected as recipient.
		this.SendMailBtnOnClick((int)message.FromUserID);
	}

	public void AttachBtnOnClick()
	{
		UIManager.InventoryWin.Show("", delegate(PlayerInventoryItem inv)
		{
			this._attachment = inv;
			this.DisplayAttachment();
			UIManager.InventoryWin.Hide();
		}, 0, "");
	}

	public void ClearBtnOnClick()
	{
		this._attachment = null;
		this.DisplayAttachment();
	}

	public void SendBtnOnClick()
	{
		if (this.FriendsDropDown.SelectedId <= 0)
		{
			InfoWinBaseInternal.Show(Translation.Get("MailFriendEmpty"), "", "", null);
			return;
		}
		if (this.ContentInput.text.Trim() == "")
		{
			InfoWinBaseInternal.Show(Translation.Get("MailContentEmpty"), "", "", null);
			return;
		}
		uint uid = (uint)this.FriendsDropDown.SelectedId;
		if (this._attachment != null)
		{
			int num = 0;
			try
			{
				// A price that does not parse as an integer, including an empty field, counts as
				// 0.
				num = int.Parse(this.PriceInput.text);
			}
			catch (Exception)
			{
			}
			if ((this.CreditsToggle.isOn && num < 0) || (this.MiosToggle.isOn && num < 0))
			{
				InfoWinBaseInternal.Show(Translation.Get("MailPriceNegative"), "", "", null);
				return;
			}
			// The price goes in the first price argument when MiosToggle is on and in the second
			// otherwise; the other one is 0.
			App.AppBootstrap.SendMailWithItem(uid, this._attachment.PlayerItemID, this.MiosToggle.isOn ? num : 0, this.MiosToggle.isOn ? 0 : num, this.ContentInput.text.Trim(), delegate(GenericResponse r)
			{
				if (r.Error)
				{
					InfoWinBaseInternal.Show(r.Message, "", "", null);
				}
				else
				{
					UIManager.MailWin.Show();
				}
			});
			return;
		}
		App.AppBootstrap.SendMail(uid, this.ContentInput.text.Trim(), MailType.genericmessage, delegate(GenericResponse r)
		{
			if (r.Error)
			{
				InfoWinBaseInternal.Show(r.Message, "", "", null);
			}
			else
			{
				UIManager.MailWin.Show();
			}
		});
	}

	private void InitMailItem(MailMessage mail)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.OriginalMailItemObj);
		gameObject.transform.SetParent(this.OriginalMailItemObj.transform.parent, false);
		MailItemBaseInternal component = gameObject.GetComponent<MailItemBaseInternal>();
		if (component != null)
		{
			component.Show(mail);
			this._mailItems.Add(component);
		}
	}

	private void DisplayAttachment()
	{
		if (this._attachment != null)
		{
			// Icons that are empty or end in "icon.png" use the bundled missing-item texture
			// instead of a download.
			if (!string.IsNullOrEmpty(this._attachment.Icon) && !this._attachment.Icon.EndsWith("icon.png"))
			{
				this.AttachmentImg.texture = App.AssetLoader.LoadTexture(App.AppBootstrap.GetAssetUrl(this._attachment.Icon), false, false);
			}
			else
			{
				this.AttachmentImg.texture = App.AssetLoader.LoadResourceTexture("Interface/MissingInventoryItem");
			}
			this.AttachmentNameTxt.text = this._attachment.Name;
			this.AttachmentTip.text = Translation.Get("MailAttachmentTip");
			this.PriceObj.SetActive(true);
			return;
		}
		// With no attachment the price field is cleared too, so a stale price is not sent with a
		// later item.
		this.AttachmentImg.texture = null;
		this.AttachmentNameTxt.text = "";
		this.AttachmentTip.text = "";
		this.PriceInput.text = "";
		this.PriceObj.SetActive(false);
	}

	private void DisplayFriendsList(int selectedId = -1)
	{
		if (Session.FriendList != null && Session.FriendList.Friends != null)
		{
			Friend[] friends = Session.FriendList.Friends;
			Dictionary<int, string> dictionary = new Dictionary<int, string>();
			for (int i = 0; i < friends.Length; i++)
			{
				// Dictionary.Add throws if two friends share an ID.
				dictionary.Add(friends[i].ID, friends[i].Name);
			}
			this.FriendsDropDown.Init(dictionary, selectedId);
		}
	}
}
