/*
 * Holds per-element placement data that ScreenshotLayer's Setup reads according to Mode. It has no
 * behaviour of its own.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ScreenshotLayerElementBaseInternal : MonoBehaviour
{
    public enum AttachPoint { Player, PlayerBone, Camera, ScreenSpaceCamera }
    public AttachPoint Mode;

    [Header("General Properties (Most Modes)")]
    public Vector3 LocalOffset;
    public Vector3 LocalRotationOffset;

    [Header("Player Bone Mode")]
    public HumanBodyBones PlayerBone;

    /// <summary>
    /// Becomes the canvas plane distance in front of the main camera.
    /// </summary>
    [Header("Screen Space Camera Mode")]
    public float OffsetDistance;
    
}
