/*
 * Plain data component: a name, audio clips and a radius defaulting to 50.
 */
using UnityEngine;

[AddComponentMenu("")]
public class MusicZoneBaseInternal : MonoBehaviour
{
    public string Name;
    public AudioClip[] Clips;
    public float Radius = 50;
}
