/*
 * Component with an empty Start, so it has no runtime effect.
 */
using UnityEngine;

[AddComponentMenu("")]
public class HQTerrainBaseInternal : MonoBehaviour
{
	public void Start()
	{
	}
}
