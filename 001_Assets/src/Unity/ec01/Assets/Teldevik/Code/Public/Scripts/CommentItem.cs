/*
 * Displays one mail-style comment as a UI row. Show fills the author line and the text, and
 * decides whether the delete button appears. The two click handlers pass the stored comment's
 * sender or ID to the player window's album panel.
 */
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class CommentItemBaseInternal : MonoBehaviour
{
    public Text NameTxt;

    public Text ContentTxt;

    public Button DeleteBtn;

    public MailMessage Comment;

    public void Dispose()
    {
        DestroyObject(gameObject);
    }

    public void Show(MailMessage comment)
    {
        // The comment is kept so that the reply and delete handlers act on the comment most
        // recently shown.
        Comment = comment;
        NameTxt.text = comment.FromUserID == Session.AvatarID ? Translation.Get("CommentYou") : comment.FromUserName;
        // A reply marker is added only when there is a recipient other than the sender; for
        // example, FromUserID 5 with ToUserID 5 gives just the author name and a colon.
        if (comment.ToUserID > 0 && comment.ToUserID != comment.FromUserID)
        {
            NameTxt.text = NameTxt.text + " " + Translation.Get("CommentReplied") + " " + (comment.ToUserID == Session.AvatarID ? Translation.Get("CommentYou") : comment.ToUserName);
        }
        NameTxt.text += ":";
        ContentTxt.text = comment.Content;
        // Delete is offered when the player window reports IsSelf or when the current avatar wrote
        // the comment.
        if (UIManager.PlayerWin.IsSelf || comment.FromUserID == Session.AvatarID)
        {
            DeleteBtn.gameObject.SetActive(true);
        }
        else
        {
            DeleteBtn.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);
    }

    public void ReplyBtnOnClick()
    {
        UIManager.PlayerWin.AlbumPanel.ReplyComment(Comment.FromUserID, Comment.FromUserName);
    }

    public void DeleteBtnOnClick()
    {
        UIManager.PlayerWin.AlbumPanel.DeleteComment(Comment.ID);
    }
}
