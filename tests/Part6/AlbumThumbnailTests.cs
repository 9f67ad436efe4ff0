using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The profile's album tab: each image's thumbnail is downloaded and scaled into its frame with its comment count,
// and a click opens the image's detail.
[Collection("PlayMode")]
public class AlbumThumbnailTests
{
	[Fact]
	public void AlbumTabShowsScaledThumbnailsAndOpensDetail()
	{
		UIHost.LogIn();
		PlayerWinBaseInternal win = UIManager.PlayerWin;
		GameObject template = UIHost.Make(typeof(ImageItemBaseInternal));
		template.transform.SetParent(win.AlbumPanel.transform);
		// The template sits under the album panel and is cloned for each image.
		win.AlbumPanel.ImageItemOriginalObj = template;
		win.Show(Session.AvatarID);
		win.AlbumBtnOnClick();
		ImageItemBaseInternal[] items = null;
		// Waits for both items and for their downloaded textures.
		PlayMode.RunUntil(() => (items = win.AlbumPanel.GetComponentsInChildren<ImageItemBaseInternal>()).Length == 2 && items.All(i => i.ThumbImage.texture != null), 600);
		// Comment counts are shown in parentheses, one per image.
		Assert.Equal(new[] { "(1)", "(0)" }, items.Select(i => i.CommentsNumberTxt.text));
		// Fitting the first thumbnail into its frame leaves it at full width and half height.
		Assert.Equal(new Vector3(1f, 0.5f, 1f), items[0].ThumbImage.rectTransform.localScale);
		items[1].OnClick();
		Assert.True(win.AlbumPanel.ImageDetailObj.activeSelf);
		Assert.Equal("Garden", win.AlbumPanel.TitleTxt.text);
	}
}
