using System;
using System.Collections.Generic;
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
 [AddComponentMenu("")] public class PoolBaseInternal : MonoBehaviour
{
	public AnimationClip Swim;
	public AnimationClip SwimIdle;

	public GameObject SplashTemplate;
	public GameObject BigSplashTemplate;

	public AudioClip SplashSound;

	private readonly List<Collider> _currentColliders = new List<Collider>();
	private readonly Dictionary<Transform, GameObject> _currentSplashes = new Dictionary<Transform, GameObject>();
	public void OnTriggerEnter(Collider c)
	{
		if (!_currentColliders.Contains(c))
		{
			_currentColliders.Add(c);

			AvatarComponentBaseInternal appearance = c.transform.root.GetComponentInChildren<AvatarComponentBaseInternal>();

			if (appearance != null)
			{
				if (appearance.GetComponent<AvatarAnimatorBaseInternal>() != null)
				{
					AvatarAnimatorBaseInternal anim = appearance.GetComponent<AvatarAnimatorBaseInternal>();

					anim.ReplaceAnimation("walking", Swim);
					anim.ReplaceAnimation("WalkFwd", Swim);

					string[] gestures = App.AnimationNames.GetIdlesForGender(appearance.Gender);
					foreach (string gesture in gestures)
					{
						anim.ReplaceAnimation(gesture, SwimIdle);
					}
				}
			}
		}
	}
	public void OnTriggerExit(Collider c)
	{
		if (_currentColliders.Contains(c))
		{
			_currentColliders.Remove(c);

			AvatarComponentBaseInternal appearance = c.transform.root.GetComponentInChildren<AvatarComponentBaseInternal>();

			if (appearance != null)
			{
				if (appearance.GetComponent<AvatarAnimatorBaseInternal>() != null)
				{
					AvatarAnimatorBaseInternal anim = appearance.GetComponent<AvatarAnimatorBaseInternal>();

					anim.RestoreAnimation("walking");
					anim.RestoreAnimation("WalkFwd");

					string[] gestures = App.AnimationNames.GetIdlesForGender(appearance.Gender);
					foreach (string gesture in gestures)
					{
						anim.RestoreAnimation(gesture);
					}
				}
			}
		}
	}

	public void Update()
	{
		_currentColliders.RemoveAll((a) => a == null);

		var toRemove = _currentSplashes.Where(k => _currentColliders.All(c => c.transform != k.Key))
			.ToArray();

		foreach (KeyValuePair<Transform, GameObject> kvp in toRemove)
		{
			Destroy(kvp.Value);
			_currentSplashes.Remove(kvp.Key);
		}

		Collider poolCollider = GetComponent<Collider>(); //Pool must be single collider only

		foreach (Collider c in _currentColliders)
		{
			if (!_currentSplashes.ContainsKey(c.transform))
			{
				Vector3 pos = poolCollider.ClosestPointOnBounds(c.transform.position);
				AudioSource.PlayClipAtPoint(SplashSound, pos, GlobalSettings.SFXVolume);

				UnityEngine.GameObject bigSplash = Client.InstantiateLocalObject(BigSplashTemplate, position: pos, rotation: Quaternion.Euler(-90,0,0));
				
				GameObject go = Client.InstantiateLocalObject(SplashTemplate, position:pos);
				go.SetActive(true);
				_currentSplashes.Add(c.transform, go);
			}
		}

		foreach (KeyValuePair<Transform, GameObject> kvp in _currentSplashes)
		{
			kvp.Value.transform.position = poolCollider.ClosestPointOnBounds(kvp.Key.position);
		}
	}
	
}
