/*
 * Asset holding two vertex sets plus normals, tangents and indices. Forward vertices come from the
 * primary set and reverse vertices from the secondary set, swapped when UseSecondarySet is true.
 */
using UnityEngine;

public class PortingCalibration : ScriptableObject
{
    public bool UseSecondarySet = false;
    public bool ApplyRotation = false;
    public float Tolerance = 100;
    public float Weight = 1f;

    public Vector3[] PrimaryVertices;
    public Vector3[] SecondaryVertices;
    public Vector3[] Normals;
    public Vector4[] Tangents;
    public int[] Indices;
    internal Vector3[] GetForwardVertices()
    {
        // Cloning lets RotateIfNeeded rotate the result in place without changing the arrays
        // stored in the asset.
        return RotateIfNeeded(!UseSecondarySet ? this.PrimaryVertices.Clone() as Vector3[] : SecondaryVertices.Clone() as Vector3[]);
    }
    internal Vector3[] GetReverseVertices()
    {
        return RotateIfNeeded(!UseSecondarySet ? SecondaryVertices.Clone() as Vector3[] : this.PrimaryVertices.Clone() as Vector3[]);
    }
    private Vector3[] RotateIfNeeded(Vector3[] vertices)
    {
        if (ApplyRotation)
        {
            // A rotation of -90 degrees about X; for example (0,0,1) becomes (0,1,0).
            Quaternion rotation = Quaternion.Euler(-90f, 0f, 0f);
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = rotation * vertices[i];
            }
        }
        return vertices;
    }
}
