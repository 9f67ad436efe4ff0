using UnityEngine;

// Where a networked object is placed: its point and its rotation.
public struct Position
{
    public Vector3 Vector;
    public Quaternion Rotation;

    public Position(Vector3 vector, Quaternion rotation)
    {
        Vector = vector;
        Rotation = rotation;
    }
}
