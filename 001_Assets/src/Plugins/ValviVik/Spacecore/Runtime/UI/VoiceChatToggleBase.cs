/*
 * Drives a voice chat toggle from global properties. Awake sets the static Instance, starts with
 * the toggle off and hides the object on feature-locked non-editor platforms; otherwise it
 * subscribes to property updates. A change to the region default, or to this avatar's voice state
 * key, runs ProcessUpdate. ProcessUpdate decides whether voice is muted and, if so, disables the
 * button and forces the toggle off.
 */
using UnityEngine;

using App;
using System.Collections.Generic;
using SimpleJSON;
using Debug = UnityEngine.Debug;

[AddComponentMenu("")]
public class VoiceChatToggleBaseInternal : BaseScript 
{
	public GameObject ToggleOnObj;
	public SWButtonBaseInternal VoiceChatToggleBtn;
	public UnityEngine.UI.Text LatencyText;

	bool _isToggleOn;

	private VoiceZoneBaseInternal _globalVoiceZone;
	private const string _globalVivoxAreaID = "global_vivox_";

	internal bool On { get { return _isToggleOn; } }

	public static VoiceChatToggleBaseInternal Instance;

	// Use this for initialization
	public void Awake () 
	{
		Instance = this;
		_isToggleOn = false;

		if(ToggleOnObj != null)
			ToggleOnObj.SetActive(_isToggleOn);

		if (PlatformChecks.IsFeatureLocked() && !Application.isEditor)
		{
			gameObject.SetActive (false);
			return;
		}

		gameObject.SetActive (true);

        SubscribeToGlobalPropertyUpdates();
    }

	public void OnToggle()
	{
		_isToggleOn = !_isToggleOn;

		if(ToggleOnObj != null)
			ToggleOnObj.SetActive(_isToggleOn);
	}

	public void ResetVoice()
	{
	}

	public void ClearVoice()
	{
	}

	public override void OnGlobalPropertyUpdate(IDictionary<object, object> updates)
	{
		if (updates.ContainsKey("space.voip.default_" + WorldManager.GetRegionId()))
		{
			int iMSetting = GetGlobalProperty<int>("space.voip.default_" + WorldManager.GetRegionId());

			// The region setting is applied and reprocessed only when it differs from the current
			// one.
			if (WorldManager.GetVoip() != iMSetting)
            {
				WorldManager.SetVoip(iMSetting);
				ProcessUpdate();
            }
		}

		if (updates.ContainsKey("space.voip.state_" + Session.AvatarID))
			ProcessUpdate();

        base.OnGlobalPropertyUpdate(updates);
    }

	public void ProcessUpdate()
    {
		if (PlatformChecks.IsFeatureLocked() && !Application.isEditor)
			return;

		bool voipMuted = false;

		// && binds tighter than ||, so voice is muted when the region default is DefaultMuted, or
		// when it is DisableIfUnableToLoad and voice chat has not loaded.
		if (WorldManager.GetVoip() == (int)VoipDefaults.DefaultMuted || WorldManager.GetVoip() == (int)VoipDefaults.DisableIfUnableToLoad && !WorldManager.IsVoiceChatLoaded())
			voipMuted = true;

		Debug.Log("VOIP ProcessUpdate: default  voipMuted=" + voipMuted.ToString() + " WorldManager.RegionVoipDefaultSetting=" + WorldManager.GetVoip());

		string updatePropertyKey = "space.voip.state_" + Session.AvatarID;

		// A per-avatar state property overrides the region default: any value other than VoipOn
		// counts as muted.
		if (HasGlobalProperty(updatePropertyKey))
        {
			voipMuted = !(GetGlobalProperty<int>(updatePropertyKey) == (int)VoipDefaults.VoipOn);
			Debug.Log("VOIP ProcessUpdate:" + updatePropertyKey +" value=" + GetGlobalProperty<int>(updatePropertyKey));
		}

		VoiceChatToggleBtn.interactable = !voipMuted;
		if(voipMuted)
        {
			// Setting the flag to true first means OnToggle flips it to false, so the toggle ends
			// off.
			_isToggleOn = true;
			OnToggle();
		}
		ResetVoice();
	}
}
