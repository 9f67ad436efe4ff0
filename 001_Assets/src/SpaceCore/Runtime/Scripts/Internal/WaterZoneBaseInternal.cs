using UnityEngine;

// A water volume (trigger collider): while the local player's collider is inside, PlayerInWater is set.
[AddComponentMenu("")]
public class WaterZoneBaseInternal : MonoBehaviour
{
	public static bool PlayerInWater { get; set; }

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player")) PlayerInWater = true;
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player")) PlayerInWater = false;
	}
}
