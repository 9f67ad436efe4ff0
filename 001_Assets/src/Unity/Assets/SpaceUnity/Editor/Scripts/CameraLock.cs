/*
 * While enabled, this hides the toolbar, stops the local player moving and shows the fixed camera.
 * Disabling it restores the toolbar, movement and the player camera.
 */
using UnityEngine;
using App;

public class CameraLock : MonoBehaviour
{
	public void OnEnable()
	{
		UIBaseInternal.DisableToolbar = true;
		WorldManager.GetLocalPlayer().Controller.CanMove = false;
		CameraManager.SwitchToCamera(CameraType.FixedCam);
	}
	
	public void OnDisable()
	{
		UIBaseInternal.DisableToolbar = false;
		WorldManager.GetLocalPlayer().Controller.CanMove = true;
		CameraManager.SwitchToCamera(CameraType.PlayerCam);
	}
	
	public void Update()
	{
	}
}
