using UnityEngine;

[AddComponentMenu("")]
public partial class PerformanceControllerBaseInternal : MonoBehaviour
{
	public void ToggleFullscreen()
	{
		Screen.fullScreen = !Screen.fullScreen;
	}
}
