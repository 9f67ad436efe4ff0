/*
 * Empty marker component; the blank AddComponentMenu path hides it from the menu.
 */
using UnityEngine;

[AddComponentMenu("")]
public class NavigationPathHintBaseInternal : MonoBehaviour { }
