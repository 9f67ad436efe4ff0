using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The loading screen: the overlay and the download meter share one window, which closes when the last of them does.
[Collection("PlayMode")]
public class LoadingWinTests
{
	[Fact]
	public void LoadingOverlayAndDownloadMeterKeepTheWindowUntilBothAreHidden()
	{
		PlayMode.Reset();
		var win = UIBlank.Build<LoadingWinBaseInternal>();
		LoadingWinBaseInternal.Instance.Show(true);
		LoadingWinBaseInternal.Instance.ShowDownloadMeter();
		Assert.True(win.ModalWinBgObj.activeSelf);
		Assert.False(string.IsNullOrEmpty(win.HelpTipText.text));
		win.Hide();
		Assert.True(win.gameObject.activeSelf);
		Assert.False(win.LoadingWinObj.activeSelf);
		win.HideDownloadMeter();
		Assert.False(win.gameObject.activeSelf);
	}
}
