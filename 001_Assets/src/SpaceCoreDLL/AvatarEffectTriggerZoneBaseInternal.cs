using System;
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
 [AddComponentMenu("")] public class AvatarEffectTriggerZoneBaseInternal : MonoBehaviour
{
	public void Start()
	{
		GetComponent<Collider>().isTrigger = true;
	}
}
