/*
 * Fire moves Target to the world Location and sets its rotation from the Euler angles in Rotation,
 * given in degrees.
 */
using UnityEngine;

[AddComponentMenu("")]
public class MoveObjectBaseInternal : MonoBehaviour
{
	public Vector3 Location;
	public Vector3 Rotation;
	public Transform Target;
	
	public void Fire()
	{
		Target.transform.position = Location;
		Target.transform.rotation = Quaternion.Euler(Rotation);
	}
}
