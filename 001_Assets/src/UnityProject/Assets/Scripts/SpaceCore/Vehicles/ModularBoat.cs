using System;
using UnityEngine;

/// <summary>
///     Boat forces: float points below the water level are pushed up by how deep they are, damped by their vertical speed.
/// </summary>
[Serializable]
public class ModularBoat
{
	public Transform[] FloatPoints;

	public float WaterLevel = 0;
	public float Buoyancy = 10000;
	public float Damping = 1000;

	internal void Setup(GameObject vehicle)
	{
		if (FloatPoints == null || FloatPoints.Length == 0)
			return;

		var floater = vehicle.AddComponent<ModularBoatFloat>();
		floater.Boat = this;
		floater.Body = vehicle.GetComponent<Rigidbody>();
	}

	internal void DoFixedUpdate(Rigidbody rb)
	{
		foreach (var point in FloatPoints)
		{
			if (point == null)
				continue;

			var depth = WaterLevel - point.position.y;
			if (depth <= 0)
				continue;

			var upVelocity = rb.GetPointVelocity(point.position).y;
			rb.AddForceAtPosition(Vector3.up * ((depth * Buoyancy - upVelocity * Damping) / FloatPoints.Length), point.position);
		}
	}
}

[AddComponentMenu("")]
internal class ModularBoatFloat : MonoBehaviour
{
	internal ModularBoat Boat;
	internal Rigidbody Body;

	private void FixedUpdate()
	{
		if (Body != null && !Body.isKinematic)
			Boat.DoFixedUpdate(Body);
	}
}
