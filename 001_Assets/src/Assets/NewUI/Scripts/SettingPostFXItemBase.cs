/*
 * Binds one settings toggle either to a post effect or, when given null, to the quality lighting
 * setting. Init copies the current value into the toggle. OnToggleValueChanged writes the toggle
 * back and enables or disables the effect. SetByPreset picks a value for a preset and sends any
 * change through that same handler.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class SettingPostFXItemBaseInternal : MonoBehaviour
{
	public Toggle 	ItemTgl;
	public Text 	ItemLabelTxt;

	private PostFX 	_postFX;

	public void Init(PostFX postFX)
	{
		_postFX = postFX;
		if(_postFX == null)
		{
			// Light sampling item
			this.ItemTgl.isOn 		= PostFXControllerBaseInternal.GetQualityLighting();
		}
		else
		{
			this.ItemTgl.isOn 		= _postFX.UserSetting;
			this.ItemLabelTxt.text 	= ValviVik.Teldevik.Utility.Translation.Get("SettingPostFX" + _postFX.Type.ToString());
		}

		gameObject.SetActive(true);
	}

	public void OnToggleValueChanged()
	{
		if(_postFX == null)
		{
			// Light sampling item
			PostFXControllerBaseInternal.SetQualityLighting(ItemTgl.isOn);
			// The post-effect toggles are usable only while quality lighting is on.
			UIManager.SettingWin.SetPostFxTogglesInteractable(ItemTgl.isOn);
		}
		else
		{
			_postFX.UserSetting = ItemTgl.isOn;
			switch(_postFX.Type)
			{
				default:
					if(_postFX.IsEnabled())
					{
						if(!ItemTgl.isOn)
						{
							_postFX.Disable();
						}
					}
					else
					{
						// The effect is enabled only if ShouldBeEnabled also allows it, so turning
						// the toggle on may still leave the effect off.
						if(ItemTgl.isOn && _postFX.ShouldBeEnabled)
						{
							_postFX.Enable();
						}
					}
					break;
			}
		}
	}

	public void SetByPreset(int preset)
	{
		// Needs an item bound to an effect. A preset outside 0–3 keeps the current UserSetting.
		PostFX postFX = _postFX;
		bool defaultValue = postFX.UserSetting;
		if(preset == 3)
		{
			// Quality
			defaultValue = true;
		}
		else if(preset == 2)
		{
			// Good
			defaultValue = true;
			if(postFX.HeavyEffect)
			{
				defaultValue = false;
			}
		}
		else if(preset == 1)
		{
			// Fast
			defaultValue = true;
			if(postFX.HeavyEffect || postFX.Type == PostFXType.AO  || postFX.Type == PostFXType.Sharpen)
			{
				defaultValue = false;
			}
		}
		else if(preset == 0)
		{
			// Fastest
			defaultValue = false;
		}
		if(ItemTgl.isOn != defaultValue)
		{
			ItemTgl.isOn = defaultValue;
			// needs to change actual setting
			OnToggleValueChanged();
		}
	}

	public void Dispose()
	{
		Object.DestroyObject(gameObject);
	}
}
