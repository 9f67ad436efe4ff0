/*
 * Exercises the photo window from start to finish. TakeAndUpload opens the window from the main
 * UI, takes a shot, waits for upload mode with the UI enabled again, fills in the share fields and
 * uploads. It collects logged notices until one mentions Picture Upload. A session argument
 * replaces the stored session ID before the upload, which is how the refused-upload test gets an
 * error reply. The GIF test reads the window's private encoded buffer to check its header, then
 * retakes a still and makes it the profile picture.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The photo window, opened by the main UI's snapshot button: a shot is taken, then uploaded to the server's snapshot/save/.
[Collection("PlayMode")]
public class PhotoWinTests
{
	static List<string> TakeAndUpload(string title, string session = null)
	{
		UIHost.LogIn();
		var notices = new List<string>();
		// The handler is removed in finally, so a failed assertion does not leave it collecting
		// notices during later tests.
		Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("Notice")) notices.Add(text); };
		Application.logMessageReceived += log;
		try
		{
			UIManager.MainUI.SnapshotBtnOnClick();
			var win = UIManager.PhotoWin;
			Assert.True(win.PhotoMode.activeSelf);
			win.TakeSnapshotButton();
			PlayMode.RunUntil(() => win.UploadMode.activeSelf && UIBaseInternal.Enabled, 300);   // the shot is done and the UI back
			Assert.NotNull(win.Preview.texture);
			win.PhotoName.text = title;
			win.ShareImage.isOn = false;   // shared to Flickr only, so the user's album stays as other tests know it
			win.FlickrEmailField.text = "me@example.org";
			win.ShareFlickr.isOn = true;
			// The second entry is not a valid address; the first test checks that only the valid
			// one is left in the field after the upload.
			win.EmailField.text = "pal@example.travel, nobody";
			win.ShareEmail.isOn = true;
			Session.SessionID = session ?? Session.SessionID;
			win.UploadPhotoButton();
			PlayMode.RunUntil(() => notices.Any(n => n.Contains("Picture Upload")), 600);
			Assert.False(win.gameObject.activeSelf);
			return notices;
		}
		finally { Application.logMessageReceived -= log; }
	}

	[Fact]
	public void ATakenPhotoIsUploaded()
	{
		var notices = TakeAndUpload("Pier at dusk");
		Assert.True(UIManager.PhotoWin.HasSavedSnapshot);
		Assert.Contains(notices, n => n.Contains("Your screenshot has uploaded."));
		Assert.Equal("pal@example.travel", UIManager.PhotoWin.EmailField.text);   // only valid addresses are sent
	}

	[Fact]
	public void AnUploadRefusedWithAnErrorCodeOtherThanZeroIsReportedAsAnError()
	{
		var notices = TakeAndUpload("Lost", "expired");
		Assert.False(UIManager.PhotoWin.HasSavedSnapshot);
		Assert.Contains(notices, n => n.Contains("Upload Error: Not logged in."));
	}

	[Fact]
	public void ARecordedGifIsEncodedAndAStillBecomesTheProfilePicture()
	{
		UIHost.LogIn();
		UIManager.MainUI.SnapshotBtnOnClick();
		var win = UIManager.PhotoWin;
		win.RecordGIF.isOn = true;
		win.GifToggled();
		// Turning on GIF recording makes the make-profile button non-interactive.
		Assert.False(win.MakeProfileBtn.interactable);
		win.GIFDuration.text = "1";
		win.TakeSnapshotButton();
		PlayMode.RunUntil(() => win.UploadMode.activeSelf && UIBaseInternal.Enabled, 600);
		var gif = (byte[])typeof(ScreenshotWinBaseInternal).GetField("_lastEncodedData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(win);
		// The first six bytes of the buffer are read as ASCII and compared with the GIF89a header.
		Assert.Equal("GIF89a", System.Text.Encoding.ASCII.GetString(gif, 0, 6));
		win.RetakePhotoButton();
		win.RecordGIF.isOn = false;
		win.GifToggled();
		win.TakeSnapshotButton();
		PlayMode.RunUntil(() => win.UploadMode.activeSelf && UIBaseInternal.Enabled, 600);
		// The URL is emptied first, so the wait below ends only once a new URL has been stored.
		Session.UserProfileImageURL = "";
		win.MakeProfileButton();
		PlayMode.RunUntil(() => Session.UserProfileImageURL != "", 300);
		Assert.Contains("profile/picture/?id=1001", Session.UserProfileImageURL);
	}
}
