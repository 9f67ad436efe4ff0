/*
 * Component with no fields or behaviour, only an empty constructor.
 */
using UnityEngine;

[AddComponentMenu("")]
public class RegionMusicBaseInternal
    : MonoBehaviour
{
    public RegionMusicBaseInternal()
        {
        }
}
