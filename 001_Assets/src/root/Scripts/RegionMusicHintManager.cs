/*
 * Component with no fields or behaviour, only an empty constructor.
 */
using UnityEngine;

[AddComponentMenu("")]
internal class RegionMusicHintManagerBaseInternal
    : MonoBehaviour
{
    public RegionMusicHintManagerBaseInternal()
    {
    }
}
