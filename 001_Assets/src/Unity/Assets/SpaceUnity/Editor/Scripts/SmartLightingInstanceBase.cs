/*
 * Marker component on the root object that a lighting preset creates, so that the next apply can
 * find and replace it.
 */
using UnityEditor;
using UnityEngine;
using UnityEngine.PostProcessing;

public class SmartLightingInstanceBaseInternal : MonoBehaviour
{
	[Comment("Note: changes to this object can be overwritten by preset changes")]
	[ReadOnly]
	public string Preset;
}
