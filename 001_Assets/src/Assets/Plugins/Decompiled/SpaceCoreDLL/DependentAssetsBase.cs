/*
 * Holds a serialized array of Shader references and has no behaviour.
 */
using UnityEngine;

[AddComponentMenu("")]
public class DependentAssetsBaseInternal : MonoBehaviour
{
	public Shader[] Dependencies;
}
