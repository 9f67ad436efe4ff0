/*
 * Adds an AvatarLoaderBaseInternal at start and asks it to load avatar 1404.
 */
using UnityEngine;

[AddComponentMenu("")]
public class TestNewAvatarBaseInternal : MonoBehaviour {

	public void Start () {
		var loader = base.gameObject.AddComponent<AvatarLoaderBaseInternal>();
		loader.LoadAvatar (1404u, null, true);
	}
}
