/*
 * Empty component, hidden from the Add Component menu, holding no behaviour.
 */
using UnityEngine;

[AddComponentMenu("")]
public class AvatarEffectNPCBaseInternal : MonoBehaviour
{
}
