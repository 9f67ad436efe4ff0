/*
 * Builds an inactive main camera with a post-processing behaviour, a gamma component and a
 * post-effects controller holding a fresh profile, then activates it. It attaches a post-effects
 * item template to the settings window prefab and opens the window. The test finds the Bloom and
 * Vignetting rows by their labels, turns Bloom off with its toggle, then turns the
 * quality-lighting item off and on again. After each step it checks the profile's effect flags,
 * the behaviour's enabled state, the camera's rendering path and the stored quality-lighting
 * value.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.StandIn;
using Xunit;

// The settings window's post-processing items over the camera's post-effects controller: an effect's toggle turns it
// off, the quality-lighting item switches all effects and the rendering path and is kept in PlayerPrefs.
[Collection("PlayMode")]
public class PostFxSettingsTests
{
	[Fact]
	public void EffectToggleAndQualityLightingSwitchTheCamerasEffects()
	{
		PlayMode.Reset();
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		// The camera stays inactive until every component and the default profile are set, so
		// Unity runs their Awake and OnEnable only once the setup is complete.
		cam.SetActive(false);
		cam.AddComponent<Camera>();
		CameraManager.ResetCamera();
		var ppb = cam.AddComponent<PostProcessingBehaviour>();
		cam.AddComponent<GammaFakeLinearBaseInternal>();
		cam.AddComponent<PostFXControllerBaseInternal>().DefaultProfile = ScriptableObject.CreateInstance<SpacePostProcessingProfile>();
		cam.SetActive(true);
		var prefab = Part2Ui.Root("SettingWinPrefab", typeof(SettingWinBaseInternal));
		var item = Part2Ui.Prefab(typeof(SettingPostFXItemBaseInternal));
		item.transform.SetParent(prefab.transform);
		prefab.GetComponent<SettingWinBaseInternal>().PostFXItem = item.GetComponent<SettingPostFXItemBaseInternal>();
		var win = UIManager.SettingWin;
		win.Show();
		// The null-safe label reads keep rows without a label text from throwing inside the
		// filter.
		var items = win.GetComponentsInChildren<SettingPostFXItemBaseInternal>(true).Where(i => (i.ItemLabelTxt?.text ?? "").Contains("Bloom") || (i.ItemLabelTxt?.text ?? "").Contains("Vignetting")).ToArray();
		Assert.Equal(2, items.Length);
		Assert.True(ppb.profile.bloom.enabled && ppb.profile.vignette.enabled);
		SettingPostFXItemBaseInternal bloom = items.First(i => i.ItemLabelTxt.text.Contains("Bloom")), quality = win.PostFXItem;
		bloom.ItemTgl.isOn = false;
		bloom.OnToggleValueChanged();
		Assert.False(ppb.profile.bloom.enabled);
		Assert.True(ppb.profile.vignette.enabled);
		quality.ItemTgl.isOn = false;
		quality.OnToggleValueChanged();
		// Switching quality lighting off must disable the whole behaviour and the vignette, and
		// grey out the Bloom row's toggle.
		Assert.False(ppb.enabled || ppb.profile.vignette.enabled || bloom.ItemTgl.interactable);
		Assert.Equal(RenderingPath.Forward, cam.GetComponent<Camera>().renderingPath);
		Assert.False(PostFXControllerBaseInternal.GetQualityLighting());
		quality.ItemTgl.isOn = true;
		quality.OnToggleValueChanged();
		Assert.True(ppb.enabled && ppb.profile.vignette.enabled);
		// Quality lighting back on restores the vignette but not Bloom, so the Bloom row's own off
		// choice outlives the global switch.
		Assert.False(ppb.profile.bloom.enabled);
		Assert.Equal(RenderingPath.DeferredShading, cam.GetComponent<Camera>().renderingPath);
	}
}
