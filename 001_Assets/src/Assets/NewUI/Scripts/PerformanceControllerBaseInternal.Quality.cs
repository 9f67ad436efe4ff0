/*
 * Stores a quality preset and applies it in Unity, expensive changes included.
 */
using UnityEngine;

public partial class PerformanceControllerBaseInternal
{
	public void SetQualityPreset(int preset)
	{
		QualityPreset = preset;
		QualitySettings.SetQualityLevel(preset, true);
	}
}
