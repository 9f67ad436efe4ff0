/*
 * Opens the album tab of a player window after supplying the templates the panel clones, then
 * waits on the number of active clones under each grid. One test checks another user's two images
 * and their comment counts, the detail view after a click, and that two scroll-change calls
 * together load only one more comment. The other sends a comment on the player's own image, checks
 * the count and the delete button, then deletes the comment.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The profile's album tab (PlayerWin.AlbumBtnOnClick calls AlbumPanel.Show(the profile's user)); an image's click opens its detail.
[Collection("PlayMode")]
public class AlbumTests
{
	/// <summary>
	/// The template is parented without keeping its world position, so it sits inside the grid the
	/// panel fills.
	/// </summary>
	static GameObject Template(Type type, Component parent)
	{
		var go = UIHost.Make(type);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// The search includes inactive children and then keeps only those active themselves, so hidden
	/// templates and hidden items are not counted.
	/// </summary>
	static T[] Shown<T>(Component parent) where T : Component => parent.GetComponentsInChildren<T>(true).Where(c => c.gameObject.activeSelf).ToArray();

	[Fact]
	public void AlbumShowsTheUsersImagesAndAScrolledCommentPageLoadsOnce()
	{
		UIHost.LogIn();
		var win = UIManager.PlayerWin;
		win.Show(1002);
		var album = win.AlbumPanel;
		album.ImageItemOriginalObj = Template(typeof(ImageItemBaseInternal), album.AlbumGridGroupRect);
		album.ImageItemOnDetailOriginalObj = Template(typeof(ImageItemBaseInternal), album.ImageDetailGridGroupRect);
		album.CommentItemOriginalObj = Template(typeof(CommentItemBaseInternal), album.CommentsGridGroupRect);
		win.AlbumBtnOnClick();
		PlayMode.RunUntil(() => Shown<ImageItemBaseInternal>(album.AlbumGridGroupRect).Length == 2, 600);
		var images = Shown<ImageItemBaseInternal>(album.AlbumGridGroupRect);
		// The two images carry comment counts of 21 and 0, in grid order.
		Assert.Equal(new[] { "(21)", "(0)" }, images.Select(i => i.CommentsNumberTxt.text));

		images[0].OnClick();
		PlayMode.RunUntil(() => Shown<CommentItemBaseInternal>(album.CommentsGridGroupRect).Length == 20, 600);
		Assert.Equal("Pier", album.TitleTxt.text);
		Assert.Equal(2, Shown<ImageItemBaseInternal>(album.ImageDetailGridGroupRect).Length);
		// With the scrollbar at 0, the change handler is fired twice in a row. 20 comments plus
		// the one remaining must give 21, and the extra 20 frames give a second load time to show
		// up.
		album.CommentsScrollbar.value = 0;
		album.CommentScrollbarValueOnChange();
		album.CommentScrollbarValueOnChange();
		PlayMode.RunUntil(() => Shown<CommentItemBaseInternal>(album.CommentsGridGroupRect).Length > 20, 600);
		PlayMode.Run(20);
		Assert.Equal(21, Shown<CommentItemBaseInternal>(album.CommentsGridGroupRect).Length);
	}

	[Fact]
	public void ACommentSentOnTheOwnImageIsShownAndItsDeleteButtonRemovesIt()
	{
		UIHost.LogIn();
		var win = UIManager.PlayerWin;
		win.Show(Session.AvatarID);
		var album = win.AlbumPanel;
		album.ImageItemOriginalObj = Template(typeof(ImageItemBaseInternal), album.AlbumGridGroupRect);
		album.CommentItemOriginalObj = Template(typeof(CommentItemBaseInternal), album.CommentsGridGroupRect);
		win.AlbumBtnOnClick();
		PlayMode.RunUntil(() => Shown<ImageItemBaseInternal>(album.AlbumGridGroupRect).Length == 2, 600);
		var garden = Shown<ImageItemBaseInternal>(album.AlbumGridGroupRect)[1];
		garden.OnClick();

		// The input is padded with spaces while the shown comment is expected as the trimmed
		// "Lovely".
		album.CommentInput.text = "  Lovely  ";
		album.SendBtnOnClick();
		PlayMode.RunUntil(() => Shown<CommentItemBaseInternal>(album.CommentsGridGroupRect).Length == 1, 600);
		var comment = Shown<CommentItemBaseInternal>(album.CommentsGridGroupRect)[0];
		Assert.Equal("Lovely", comment.ContentTxt.text);
		Assert.Equal("(1)", garden.CommentsNumberTxt.text);
		Assert.True(comment.DeleteBtn.gameObject.activeSelf);

		// Deleting must bring the image's count back to "(0)" and leave no comment item shown.
		comment.DeleteBtnOnClick();
		PlayMode.RunUntil(() => garden.CommentsNumberTxt.text == "(0)", 600);
		Assert.Equal("(0)", garden.CommentsNumberTxt.text);
		Assert.Empty(Shown<CommentItemBaseInternal>(album.CommentsGridGroupRect));
	}
}
