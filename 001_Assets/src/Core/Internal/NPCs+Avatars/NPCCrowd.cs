/*
 * Inspector-only data for a crowd: animation clips and ID lists for each gender, plus a Max value.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[AddComponentMenu("")]
public class NPCCrowdBaseInternal : MonoBehaviour
{
    public AnimationClip[] FemaleClips;

    public AnimationClip[] MaleClips;

    public int[] MaleIDs;

    public int[] FemaleIDs;

    public int Max;
}
