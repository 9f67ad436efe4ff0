/*
 * Builds the settings window from SettingWinPrefab with a post-FX item child. It checks that Show
 * loads the stored music volume and click-to-walk setting into the controls, and that each
 * control's handler writes a new value back. The handlers are called directly after the values are
 * set, as the UI events would call them.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class SettingsWindowTests
{
	[Fact]
	public void SettingsWindowShowsTheStoredSettingsAndItsControlsStoreThem()
	{
		PlayMode.Reset();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var prefab = Part2Ui.Root("SettingWinPrefab", typeof(SettingWinBaseInternal));
		var item = Part2Ui.Prefab(typeof(SettingPostFXItemBaseInternal));
		item.transform.SetParent(prefab.transform);
		prefab.GetComponent<SettingWinBaseInternal>().PostFXItem = item.GetComponent<SettingPostFXItemBaseInternal>();
		// Set before Show, so the scrollbar's 0.25 can only come from the stored setting.
		GlobalSettings.MusicVolume = 0.25f;
		var win = UIManager.SettingWin;
		win.Show();
		Assert.True(win.gameObject.activeSelf);
		Assert.Equal(0.25f, win.MusicScrollbar.value);
		Assert.Equal(AvatarControllerBaseInternal.GetClickToWalk(), win.ClickToWalkTgl.isOn);

		win.MusicScrollbar.value = 0.75f;
		win.MusicScrollbar_OnChange();
		win.ClickToWalkTgl.isOn = !win.ClickToWalkTgl.isOn;
		win.ClickToWalkTglOnValueChanged();
		Assert.Equal(0.75f, GlobalSettings.MusicVolume);
		Assert.Equal(win.ClickToWalkTgl.isOn, AvatarControllerBaseInternal.GetClickToWalk());
		// Flipped back afterwards, so later tests see the earlier click-to-walk value.
		AvatarControllerBaseInternal.SetClickToWalk(!win.ClickToWalkTgl.isOn);
	}
}
