using System;
using UnityEngine;

/// <summary>
///     A hover point: pushes the vehicle up at its point while the ground is within HoverHeight below it, like a damped spring.
/// </summary>
[Serializable]
public class ModularHover
{
	public Transform HoverPoint;

	public float HoverHeight = 2;
	public float HoverForce = 20000;
	public float Damping = 2000;

	internal void DoFixedUpdate(Rigidbody rb, ModularVehicleBaseInternal.MovementInputState state)
	{
		if (HoverPoint == null)
			return;

		var origin = HoverPoint.position;
		var down = -HoverPoint.up;

		RaycastHit hit;
		if (!Physics.Raycast(origin, down, out hit, HoverHeight))
			return;

		var compression = 1 - hit.distance / HoverHeight;
		var upVelocity = Vector3.Dot(rb.GetPointVelocity(origin), -down);

		rb.AddForceAtPosition(-down * (compression * HoverForce - upVelocity * Damping), origin);
	}
}
