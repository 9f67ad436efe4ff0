using UnityEngine;
using UnityEngine.UI;

public class SpeedometerBaseInternal : MonoBehaviour
{
	private const float CrazyUnitsRatio = 0.621371f;

	public Rigidbody Rigidbody;

	/// <summary>
	///     The text object to modify. Sets to the speed.
	/// </summary>
	public Text Meter;

	public bool UseImperialUnits;

	public Animator Animator;

	/// <summary>
	///     Will be fed in, in meters per second.
	/// </summary>
	[Tooltip("Will be fed in, in meters per second.")]
	public string AnimatorFloatVariableName;

	public string MeterSuffix = "km/h";

	public void Update()
	{
		float speed = Rigidbody.velocity.magnitude;

		if (Meter != null)
		{
			float kilometersPerHour = speed * 3.6f;

			Meter.text = (UseImperialUnits
				             ? kilometersPerHour * CrazyUnitsRatio
				             : kilometersPerHour).ToString("F1") + MeterSuffix;
		}

		if (Animator != null)
			if (!string.IsNullOrEmpty(AnimatorFloatVariableName))
				Animator.SetFloat(AnimatorFloatVariableName, speed);
	}
}
