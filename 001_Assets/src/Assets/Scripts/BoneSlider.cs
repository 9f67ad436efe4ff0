/*
 * Serializable record of a bone Transform, two Vector3 differentials and a scaled flag.
 */
using UnityEngine;

[System.Serializable]
public class BoneSlider {
	public Vector3 ScaleDifferential;
	public Vector3 PositionDifferential;
	public Transform TargetBone;
	public bool IsScaled;
}
