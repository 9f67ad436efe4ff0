/*
 * Shows one row of the mailbox list: sender, a shortened preview of the message text, and its
 * time, dimmed once read. Its buttons only forward the row's MailMessage to UIManager.MailWin,
 * which creates, reuses and destroys these rows.
 */
using System;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class MailItemBaseInternal : MonoBehaviour
{
	public Text SenderTxt;

	public Text SubjectTxt;

	public Text TimeTxt;

	public SWButtonBaseInternal DeleteBtn;

	public SWButtonBaseInternal ReplyBtn;

	public SWButtonBaseInternal ItemBtn;

	/// <summary>
	/// The message this row shows, set by Show and passed back to the mail window by each button.
	/// </summary>
	public MailMessage MailInfo;

	public void Dispose()
	{
		UnityEngine.Object.DestroyObject(base.gameObject);
	}

	public void Show(MailMessage milInfo)
	{
		this.MailInfo = milInfo;
		this.SenderTxt.text = this.MailInfo.FromUserName;
		string text = this.MailInfo.Content;
		// Content of 26 or more characters is cut to its first 26 plus "...": a 40-character
		// message shows 26 characters and an ellipsis.
		if (this.MailInfo.Content.Length >= 26)
		{
			text = this.MailInfo.Content.Substring(0, 26) + "...";
		}
		this.SubjectTxt.text = text;
		this.TimeTxt.text = this.MailInfo.Time;
		base.gameObject.SetActive(true);
		// Messages whose sender ID equals the current avatar cannot be replied to, and the sender
		// name is replaced with the translated system label, in the label and in MailInfo itself.
		if (milInfo.FromUserID == Session.AvatarID)
		{
			this.ReplyBtn.interactable = false;
			this.SenderTxt.text = (this.MailInfo.FromUserName = Translation.Get("GeneralSystem"));
		}
		else
		{
			this.ReplyBtn.interactable = true;
		}
		// Read messages are drawn at 55% opacity; other statuses are reset to full opacity, since
		// rows are reused for different messages.
		if (milInfo.Status == MailStatus.send_read)
		{
			this.SenderTxt.color = (this.SubjectTxt.color = new Color(1f, 1f, 1f, 0.55f));
			return;
		}
		this.SenderTxt.color = (this.SubjectTxt.color = new Color(1f, 1f, 1f, 1f));
	}

	public void ReadBtnOnClick()
	{
		ToolTipBaseInternal.Instance.Hide();
		UIManager.MailWin.ReadMail(this.MailInfo);
	}

	public void DeleteBtnOnClick()
	{
		ToolTipBaseInternal.Instance.Hide();
		UIManager.MailWin.DeleteMail(this.MailInfo);
	}

	public void ReplyBtnOnClick()
	{
		ToolTipBaseInternal.Instance.Hide();
		UIManager.MailWin.ReplyMail(this.MailInfo);
	}

	/// <summary>
	/// Tooltips are set once when the row is created, not on every Show.
	/// </summary>
	private void Awake()
	{
		this.DeleteBtn.ToolTipText = Translation.Get("ButtonDelete");
		this.ReplyBtn.ToolTipText = Translation.Get("ButtonReply");
		this.ItemBtn.ToolTipText = Translation.Get("MailReadTip");
	}
}
