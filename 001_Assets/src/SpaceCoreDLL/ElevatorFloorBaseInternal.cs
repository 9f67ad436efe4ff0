using System;
using System.Linq;
using UnityEngine;
using ValviVik.Teldevik.Utility;
using UnityEngine.SceneManagement;
using ValviVik.Teldevik;
using Ionic.Zip;
using UnityEngine.Networking;
using Random = UnityEngine.Random;
using UISystem = ValviVik.Teldevik.Utility.UISystem;
#if UNITY_EDITOR
using UnityEditor.Search;
#endif
using UnityEngine.Video;
 [AddComponentMenu("")] public class ElevatorFloorBaseInternal : MonoBehaviour
{
	public void ApplyForce(Vector3 force)
	{
		Collider col = GetComponent<Collider>();
		Bounds bounds = new Bounds(col.bounds.center, col.bounds.size);
		bounds.Encapsulate(bounds.center + new Vector3(0, 1, 0));

		if (bounds.Contains(Client.Instance.AvatarController.transform.position))
		{
			Client.Instance.AvatarController.transform.root.position += force;
		}
	}
}
