using System;
using System.Linq;
using UnityEngine;
using ValviVik.Teldevik.Utility;
using UnityEngine.SceneManagement;
using ValviVik.Teldevik;
using Ionic.Zip;
using UnityEngine.Networking;
using Random = UnityEngine.Random;
using UISystem = ValviVik.Teldevik.Utility.UISystem;
#if UNITY_EDITOR
using UnityEditor.Search;
#endif
using UnityEngine.Video;
 [AddComponentMenu("")] public class FocusCameraBaseInternal : BaseScript
{
	public Transform TargetCameraPosition;
	public bool UseDepthOfField;
	
	//Static members
	protected bool Active = false;
	private static FocusCameraBaseInternal InstanceActive = null;

	/** release any instance of the focus camera */
	public static void ReleaseAll() {
		if (InstanceActive != null) {
			InstanceActive.Reverse();
			InstanceActive = null;
		}
	}

	public void Start() {
		ClickableBaseInternal click = gameObject.AddComponent<ClickableBaseInternal>();
		click.OnClick = delegate() {
			OnClick();
		};
	}

	public void Activate() {
		OnClick();
	}

	public void Deactivate() {
		ReleaseAll();
	}

	private void OnClick()
    {
		if (InstanceActive != null && InstanceActive != this) {
			InstanceActive.Reverse();
			InstanceActive = null;
		}

		if (Active) {
			Reverse();
			return;
		}

		InstanceActive = this;
		Active = true;

		CameraManager.SwitchToCamera(CameraType.FixedCam);
		UIBaseInternal.SetActivityButton(Translation.Get("ButtonLookAway"), delegate() {Reverse();}, "");
		if (UseDepthOfField) {
			PostFXControllerBaseInternal.SetFocus(TargetCameraPosition);
		} else {
			PostFXControllerBaseInternal.ToggleBlurPost(false);
		}
	}

	public void LateUpdate()
	{
		if (Active)
		{
			CameraManager.FixedTransform.position = TargetCameraPosition.position;
			CameraManager.FixedTransform.rotation = TargetCameraPosition.rotation;
		}
	}

	private void Reverse()
	{
		if (Active) {
			Active = false;
			UIBaseInternal.ClearActivityButton(Translation.Get("ButtonLookAway"));
			CameraManager.SwitchToCamera(CameraType.PlayerCam);
			if (UseDepthOfField) {
				PostFXControllerBaseInternal.SetFocus(Client.Instance.AvatarController.transform);
			} else {
				PostFXControllerBaseInternal.ToggleBlurPost(true);
			}
		}
	}
}
