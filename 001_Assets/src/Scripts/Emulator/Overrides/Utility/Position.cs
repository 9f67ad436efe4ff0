using UnityEngine;

// Where a networked object is placed.
public class Position
{
    public Vector3 Vector;
    public Quaternion Rotation;
}
