/*
 * Drives the settings window: visual quality, post-effect toggles, cache location and size,
 * volumes, input speeds and feature toggles. Show finds the performance controller on the main
 * camera, restores the quality level from player prefs, and rebuilds the post-effect items when
 * the controller hands back a different list. It then loads each control from GlobalSettings or
 * player prefs and raises the window above its siblings. The change handlers write values back.
 * The quality scrollbar maps its 0–1 value onto the QualitySettings names, and
 * SetPerformancePreset pushes a preset to each effect item and to that scrollbar.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ValviVik.Teldevik.Utility;
using System.IO;

/// <summary>
/// SettingWin.
/// </summary>
[AddComponentMenu("")]
public class SettingWinBaseInternal : MonoBehaviour
{
	public Text				VisualPercentTxt;
	public Text				CurrentSettingTxt;
	public SettingPostFXItemBaseInternal PostFXItem;
	public Toggle 			ModernSkinShaderTgl;
	public Text 			CacheSizeTxt;
	public GameObject		CacheLocationGO;
	public SWInputFieldBaseInternal	LocationInput;
	public Text				MusicPercentTxt;
	public Text				SFXPercentTxt;
	public Scrollbar		VisualScrollbar;
	public Scrollbar		MusicScrollbar;
	public Scrollbar		SFXScrollbar;
	public Scrollbar 		UIScrollbar;
	public Scrollbar		UIScaleScrollbar;
	public Scrollbar		VOIPScrollbar;
	public Scrollbar		SensitivityScrollbar;
	public Scrollbar		MouseSpeedScrollbar;
	public Scrollbar		KeyboardSpeedScrollbar;
	public Toggle			ClickToWalkTgl;
	public Toggle 			SelfClickableTgl;
	public Toggle 			BrowserSurfaceTgl;
	public Toggle			VivoxTgl;
	public Toggle			HighlightTgl;
	public Toggle			OpenVRTgl;


	private PerformanceControllerBaseInternal 							_controller;
	private List<PostFX>												_postFXList;
	private List<SettingPostFXItemBaseInternal>							_postFXItemList;

	/// <summary>
	/// Last applied quality value, from 0 to 1. VisualScrollbar_OnChange acts only when the
	/// scrollbar's value differs from it.
	/// </summary>
	private float												 		_performanceLevel = .1f;

	public void 						SetPerformancePreset(int preset)
	{
		// The preset is stored under a key separate from performance_index, which the scrollbar
		// change writes.
		PlayerPrefs.SetInt("space.performance.preset", preset);

		if(_postFXList != null)
		{
			if(_postFXItemList != null)
			{
				for(int i=0; i<_postFXItemList.Count; i++)
				{
					_postFXItemList[i].SetByPreset(preset);
				}
			}
		}

		// Update Visuals panel
		if(App.PlatformChecks.IsFeatureLocked())
		{
			// When locked, the preset maps straight onto a quality index. With six names, preset 2
			// gives 2/5 = 0.4.
			VisualScrollbar.value = ((float)preset) / (float) (QualitySettings.names.Length - 1);
		}
		else
		{
			// Otherwise preset p maps to index (int)(p*1.5)+1. Preset 3 gives 5, so with six names
			// the value is 5/5 = 1.
			VisualScrollbar.value = ((float)((int)(preset * 1.5f) + 1)) / (float) (QualitySettings.names.Length - 1);
		}
		// Applies the new level at once. If the value already equals _performanceLevel, nothing
		// changes.
		VisualScrollbar_OnChange();
	}

	public void						Show()
	{
		if(_controller == null)
		{
			_controller = CameraManager.MainCamera.GetComponent<PerformanceControllerBaseInternal>();
		}

		// The stored index is turned into a 0–1 value and then back into an index. With six names,
		// index 3 gives 0.6, and FloorToInt(0.6*5) is 3.
		_performanceLevel = (float) PlayerPrefs.GetInt("performance_index", PerformanceControllerBaseInternal.DefaultQualityIndex) / (float)(QualitySettings.names.Length - 1);
		int perf = Mathf.FloorToInt(_performanceLevel * (QualitySettings.names.Length - 1));

		VisualScrollbar.value = _performanceLevel;
		if(App.PlatformChecks.IsFeatureLocked())
		{
			// Disable on multiplayer
			VisualScrollbar.interactable = false;
		}

		if(_controller != null)
		{
			if(_controller.QualityPreset != perf)
			{
				_controller.SetQualityPreset(perf);
			}
		}
		CurrentSettingTxt.text = QualitySettings.names[perf];

		// Visuals
		if(!App.PlatformChecks.IsFeatureLocked())
		{
			// This compares list references. When the controller returns a different list, the old
			// items are destroyed and cleared, and the block below rebuilds them.
			if(_postFXList != PostFXControllerBaseInternal.GetPostFXList())
			{
				if(_postFXItemList != null)
				{
					for(int i=0; i<_postFXItemList.Count; i++)
					{
						_postFXItemList[i].Dispose();
					}
					_postFXItemList.Clear();
				}
			}
			if(_postFXItemList == null)
			{
				_postFXItemList = new List<SettingPostFXItemBaseInternal>();
			}
			if(_postFXItemList.Count == 0)
			{
				_postFXList = PostFXControllerBaseInternal.GetPostFXList();
				// Null entries and the FakeLinear and Fog effects get no item. Each item is a
				// clone of the PostFXItem template placed under the template's parent.
				for(int i=0; _postFXList != null && i<_postFXList.Count;i++)
				{
					if(_postFXList[i] == null)
					{
						continue;
					}

					if(_postFXList[i].Type != PostFXType.FakeLinear && _postFXList[i].Type != PostFXType.Fog)
					{
						SettingPostFXItemBaseInternal item = (SettingPostFXItemBaseInternal) Instantiate(PostFXItem);
						item.transform.SetParent(PostFXItem.transform.parent, false);
						item.Init(_postFXList[i]);
						_postFXItemList.Add(item);
					}
				}
				// The template itself becomes the quality lighting item.
				PostFXItem.Init(null);
			}
		}

		CacheLocationGO.SetActive(App.PlatformChecks.IsStandalonePlatform());
		LocationInput.text = App.AssetLoader.GetCacheLocation();

		UIScaleScrollbar.value = GlobalSettings.UIScalingFactor;
		CacheSizeTxt.text = App.AssetLoader2.GetCacheSize();

		MusicScrollbar.value = GlobalSettings.MusicVolume;
		SFXScrollbar.value = GlobalSettings.SFXVolume;
		UIScrollbar.value = GlobalSettings.UIVolume;
		VOIPScrollbar.value = PlayerPrefs.GetFloat("space.voip.volume", 0.6f);
		SensitivityScrollbar.value = PlayerPrefs.GetFloat("space.voip.sensitivity", 0.9f);
		MouseSpeedScrollbar.value = PlayerPrefs.GetFloat("space.input.sensitivity.mouse", 0.5f);
		KeyboardSpeedScrollbar.value = PlayerPrefs.GetFloat("space.input.sensitivity.keyboard", 0.5f);

		ModernSkinShaderTgl.isOn = GlobalSettings.RunModernSkinShader;
		ClickToWalkTgl.isOn = AvatarControllerBaseInternal.GetClickToWalk();
		SelfClickableTgl.isOn = GlobalSettings.SelfClickable;
		BrowserSurfaceTgl.isOn = GlobalSettings.EnabledBrowserSurface;
		VivoxTgl.isOn = GlobalSettings.EnabledVivox;
		HighlightTgl.isOn = GlobalSettings.EnabledHighlight;
		OpenVRTgl.isOn = GlobalSettings.EnabledOpenVR;


		gameObject.SetActive(true);
		// Becoming last sibling draws this window above its siblings.
		transform.SetAsLastSibling();
	}

	public void						Hide()
	{
		gameObject.SetActive(false);
	}

	public void						SetPostFxTogglesInteractable(bool on)
	{
		if(_postFXItemList != null)
		{
			for(int i=0; i<_postFXItemList.Count;i++)
			{
				_postFXItemList[i].ItemTgl.interactable = on;
			}
		}
	}

	public void						ModernSkinShaderTglOnValueChanged()
	{
		GlobalSettings.RunModernSkinShader = ModernSkinShaderTgl.isOn;
	}

	public void						ClearBtn_OnClick()
	{
		App.AssetLoader2.ClearCache();

		// Also clear login information in editor
		if(Application.isEditor)
		{
			// In the editor, clearing the cache also wipes all player prefs, including the saved
			// settings that Show reads.
			PlayerPrefs.DeleteAll();
		}

		CacheSizeTxt.text = App.AssetLoader2.GetCacheSize();
		InfoWinBaseInternal.Show(Translation.Get("SettingWinCacheCleared"), "", "", null);
	}

	#region Visuals
	public void						VisualScrollbar_OnChange()
	{
		if(VisualScrollbar.value != _performanceLevel)
		{
			_performanceLevel = VisualScrollbar.value;
			// The stored index rounds down: with six names, a value of 0.5 gives FloorToInt(2.5),
			// which is index 2.
			int perf = Mathf.FloorToInt(_performanceLevel * (QualitySettings.names.Length - 1));

			PlayerPrefs.SetInt("performance_index", perf);

			if(_controller != null)
			{
				if(_controller.QualityPreset != perf)
				{
					_controller.SetQualityPreset(perf);
				}
			}
			CurrentSettingTxt.text = QualitySettings.names[perf];
		}
	}
	#endregion

	#region Controls
	public void						MouseSpeed_OnChange()
	{
		GlobalSettings.MouseInputSensitivity = MouseSpeedScrollbar.value;
	}

	public void						KBSpeed_OnChange()
	{
		GlobalSettings.KeyboardInputSensitivity = KeyboardSpeedScrollbar.value;
	}

	#endregion

	#region Sound
	public void						UIScaleScrollbar_OnChange()
	{
		float val = UIScaleScrollbar.value;
		if(GlobalSettings.UIScalingFactor != val)
		{
			GlobalSettings.UIScalingFactor = val;
		}
	}

	public void 					MusicScrollbar_OnChange()
	{
		// The volume handlers write only when the scrollbar differs from the stored volume.
		if(MusicScrollbar.value != GlobalSettings.MusicVolume)
		{
			GlobalSettings.MusicVolume = MusicScrollbar.value;
		}
	}

	public void 					SFXScrollbar_OnChange()
	{
		if(SFXScrollbar.value != GlobalSettings.SFXVolume)
		{
			GlobalSettings.SFXVolume = SFXScrollbar.value;
		}	
	}

	public void 					UIScrollbar_OnChange()
	{
		if(UIScrollbar.value != GlobalSettings.UIVolume)
		{
			GlobalSettings.UIVolume = UIScrollbar.value;
		}	
	}

	public void						VOIPScrollbar_OnChange()
	{
		if(VOIPScrollbar.value != GlobalSettings.VOIPVolume)
		{
			GlobalSettings.VOIPVolume = VOIPScrollbar.value;
		}
	}

	public void						SensitivityScrollbar_OnChange()
	{
		// Sensitivity is written on every change, with no comparison.
		GlobalSettings.VOIPSensitivity = SensitivityScrollbar.value;
	}
	#endregion

	#region Advanced
	public void						ChangeBtnOnClick()
	{
		// A confirmation appears only when the trimmed path differs from the current cache
		// location. Otherwise a help message is shown.
		if(LocationInput.text.Trim() != App.AssetLoader.GetCacheLocation())
		{
			ConfirmWinBaseInternal.Instance.Show(ChangeLocationAction,
				null,
				"",
				Translation.Get("SettingChangeLocationConfirm", LocationInput.text),
				Translation.Get("ButtonContinue"),
				Translation.Get("ButtonNotNow"),
				"", 0, 0, "");
		}
		else
		{
			InfoWinBaseInternal.Show(Translation.Get("SettingChangeLocationHelp"), "", "", null);
		}
	}

	private void					ChangeLocationAction()
	{
		string path = LocationInput.text.Trim();
		// The move happens only for an existing directory on a standalone platform. The old cache
		// is cleared before the new location is set.
		if(Directory.Exists(path) && App.PlatformChecks.IsStandalonePlatform())
		{
			App.AssetLoader2.ClearCache();
			bool changed = App.AssetLoader.SetCacheLocation(path);
			CacheSizeTxt.text = App.AssetLoader2.GetCacheSize();
		}
		else
		{
			InfoWinBaseInternal.Show(Translation.Get("SettingChangeLocationFailed"), "", "", null);
		}
	}

	public void						ClickToWalkTglOnValueChanged()
	{
		AvatarControllerBaseInternal.SetClickToWalk(ClickToWalkTgl.isOn);
	}

	public void SelfClickableTglOnValueChanged()
	{
		GlobalSettings.SelfClickable = SelfClickableTgl.isOn;
	}

	public void BrowserSurfaceTglOnValueChanged()
	{
		GlobalSettings.EnabledBrowserSurface = BrowserSurfaceTgl.isOn;
	}

	public void						VivoxTglOnValueChanged()
	{
		GlobalSettings.EnabledVivox = VivoxTgl.isOn;
		// Voice is reset only when the voice toggle instance exists.
		if(VoiceChatToggleBaseInternal.Instance != null) {
			VoiceChatToggleBaseInternal.Instance.ResetVoice();
		}
	}

	public void						HighlightTglOnValueChanged()
	{
		GlobalSettings.EnabledHighlight = HighlightTgl.isOn;
	}

	public void						OpenVRTglOnValueChanged()
	{
		GlobalSettings.EnabledOpenVR = OpenVRTgl.isOn;

		InfoWinBaseInternal.Show("Please restart the client to make it take effect.", "", "", null);
	}
	#endregion
}
