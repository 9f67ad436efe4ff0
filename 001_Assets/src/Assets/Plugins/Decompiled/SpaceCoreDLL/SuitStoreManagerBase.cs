/*
 * Awake adds a SuitStoreBaseInternal to each direct child, making every child a suit chest.
 */
using UnityEngine;

[AddComponentMenu("")]
public class SuitStoreManagerBaseInternal : MonoBehaviour
{
	public void Awake()
	{
		for (int i = 0; i < ((Component)this).transform.childCount; i++)
		{
			((Component)((Component)this).transform.GetChild(i)).gameObject.AddComponent<SuitStoreBaseInternal>();
		}
	}
}
