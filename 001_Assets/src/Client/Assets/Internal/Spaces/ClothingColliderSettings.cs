/*
 * Serializable description of one collider for a clothing item: the bone it hangs under, its local
 * transform, the collider's offset, size, axis and shape flags, and its cloth object. It can hold
 * one nested child with the same fields but no child of its own, so nesting stops at two levels.
 */
using System;
using UnityEngine;

[Serializable]
public class ClothingColliderSettings
{
    public string BoneParent;
    public Vector3 TransformPosition;
    public Vector3 TransformRotation;
    public Vector3 TransformScale;
    public Vector3 ColliderOffset;
    public Vector3 ColliderSize;
    public int ColliderAxis;
    public bool ColliderSphere;
    public bool ColliderCapsule;
    public string ClothObjectName;
    public ClothingColliderChildSettings Child;
}

[Serializable]
public class ClothingColliderChildSettings
{
    public string BoneParent;
    public Vector3 TransformPosition;
    public Vector3 TransformRotation;
    public Vector3 TransformScale;
    public Vector3 ColliderOffset;
    public Vector3 ColliderSize;
    public int ColliderAxis;
    public bool ColliderSphere;
    public bool ColliderCapsule;
    public string ClothObjectName;
}
