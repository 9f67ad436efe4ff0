/*
 * Lets colliders pass through the active terrain while inside this trigger. Entry disables
 * collision with the terrain's collider and exit restores it. The list keeps each collider from
 * being handled twice.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("")]
public class TerrainHolePunchBaseInternal : MonoBehaviour
{
	private readonly List<Collider> _collidersAffected = new List<Collider>();

	public void Start()
	{
		((Component)this).GetComponent<Collider>().isTrigger = true;
	}

	public void OnTriggerEnter(Collider c)
	{
		if (!_collidersAffected.Contains(c))
		{
			Physics.IgnoreCollision(c, ((Component)Terrain.activeTerrain).GetComponent<Collider>(), true);
			_collidersAffected.Add(c);
		}
	}

	public void OnTriggerExit(Collider c)
	{
		if (_collidersAffected.Contains(c))
		{
			Physics.IgnoreCollision(c, ((Component)Terrain.activeTerrain).GetComponent<Collider>(), false);
			_collidersAffected.Remove(c);
		}
	}
}
