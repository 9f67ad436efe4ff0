/*
 * Toggles fullscreen on pointer down, not on click, through the PerformanceControllerBaseInternal
 * on CameraManager.MainCamera.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[AddComponentMenu("")]
public class SWFullScreenButtonBaseInternal : Button
{
	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);

		PerformanceControllerBaseInternal performanceController =
			CameraManager.MainCamera.GetComponent<PerformanceControllerBaseInternal>();

		performanceController.ToggleFullscreen();
	}
}
