/*
 * Each call flips the screen between fullscreen and windowed.
 */
using UnityEngine;

public partial class PerformanceControllerBaseInternal
{
	public void ToggleFullscreen()
	{
		Screen.fullScreen = !Screen.fullScreen;
	}
}
