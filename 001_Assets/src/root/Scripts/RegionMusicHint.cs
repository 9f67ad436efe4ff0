/*
 * Holds inspector data for a music hint: its area, maximum range and force flag.
 */
using UnityEngine;

[AddComponentMenu("")]
public class RegionMusicHintBaseInternal
    : MonoBehaviour
{
    public RegionMusicHintArea Area;

    public float MaxRange;

    public bool Force;

    public RegionMusicHintBaseInternal()
        {
        }
}
