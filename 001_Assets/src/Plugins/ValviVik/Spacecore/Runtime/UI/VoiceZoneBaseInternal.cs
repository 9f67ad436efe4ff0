/*
 * An empty component, hidden from the Add Component menu by its empty path.
 */
using UnityEngine;

[AddComponentMenu("")]
public class VoiceZoneBaseInternal : MonoBehaviour
{
}
