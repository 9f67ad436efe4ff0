using System;
using UnityEngine;

/// <summary>
///     Core forces: thrust along the vehicle's axes and yaw torque, scaled by the inputs; braking slows the body down.
/// </summary>
[Serializable]
public class ModularForce
{
	public float ForwardForce = 10000;
	public float DepthForce = 0;
	public float StrafeForce = 0;
	public float TurnTorque = 5000;
	public float BrakeFactor = 0.9f;

	private Transform _vehicle;

	internal void Setup(GameObject vehicle)
	{
		_vehicle = vehicle.transform;
	}

	internal void DoForce(Rigidbody rb, ModularVehicleBaseInternal.MovementInputState state)
	{
		if (_vehicle == null)
			return;

		rb.AddForce(_vehicle.forward * (state.Vertical * ForwardForce)
			+ _vehicle.up * (state.Depth * DepthForce)
			+ _vehicle.right * (state.Strafe * StrafeForce));
		rb.AddTorque(_vehicle.up * (state.Horizontal * TurnTorque));

		if (state.Braking)
			rb.velocity *= BrakeFactor;
	}
}
