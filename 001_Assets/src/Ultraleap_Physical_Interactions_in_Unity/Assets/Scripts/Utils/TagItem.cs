/*
 * Component that stores a single URL string on its game object.
 */
using UnityEngine;

public class TagItem : MonoBehaviour {
	public string URL;
}
