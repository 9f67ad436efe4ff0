/*
 * Serializable slider description holding stored and display names, positive and negative axis
 * names, a camera focus region and an optional length axis, each copied in by the constructor.
 */
using UnityEngine;

[System.Serializable]
public class CustomisationSlider
{
	public string SerializedName;
	public string DisplayName;
	public string PositiveAxis;
	public string NegativeAxis;
	public bool UsesBothAxis;
	public CameraFocus Focus;
	public Vector3 LengthAxis;

	public CustomisationSlider(string name,string displayName,string posAxis,string negAxis, bool usesMorphs, CameraFocus focus,Vector3? length = null)
	{
		SerializedName = name;
		DisplayName = displayName;
		PositiveAxis = posAxis;
		NegativeAxis = negAxis;
		UsesBothAxis = usesMorphs;
		Focus = focus;
		// When no length is passed, LengthAxis keeps its default of Vector3.zero.
		if(length.HasValue)
			LengthAxis = length.Value;
	}
		
	public enum CameraFocus
	{
		Head,
		WholeBody,
		Torso,
		Arm,
		Leg,
		Foot
	}
}
