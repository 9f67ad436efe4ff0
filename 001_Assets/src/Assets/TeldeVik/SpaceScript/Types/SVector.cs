using System;
using UnityEngine;
// ReSharper disable InconsistentNaming

namespace TeldeVik.Scripting.Types
{
    // Usage of the Unity Quaternion and Vector3 does not add
    // to the footprint of the DLL. It reuses what is already
    // in the Unity libraries. Also, using the Unity objects
    // allows for easier interaction with the underlying
    // scene, also calculations can be guaranteed to be
    // consistent.
    public struct SVector : IEquatable<SVector>
    {
        public float X;
        public float Y;
        public float Z;

        internal SVector(Vector3 vector3)
        {
            X = vector3.x;
            Y = vector3.y;
            Z = vector3.z;
        }

        public SVector(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static readonly SVector Up = new SVector(0, 1, 0);
        public static readonly SVector Down = new SVector(0, -1, 0);
        public static readonly SVector Left = new SVector(-1, 0, 0);
        public static readonly SVector Right = new SVector(1, 0, 0);
        public static readonly SVector Forward = new SVector(0, 0, 1);
        public static readonly SVector Back = new SVector(0, 0, -1);
        public static readonly SVector Zero = new SVector(0,0,0);
        public static readonly SVector One = new SVector(1,1,1);
        public static readonly SVector MaxValue = new SVector(float.MaxValue,float.MaxValue,float.MaxValue);
        public static readonly SVector MinValue = new SVector(float.MinValue,float.MinValue,float.MinValue);

        public static SVector New(float x, float y, float z)
        {
            return new SVector(x,y,z);
        }

        public SVector Add(SVector other)
        {
            return new SVector(X + other.X, Y + other.Y, Z + other.Z);
        }

        public SVector Add(float other)
        {
            return new SVector(X + other, Y + other, Z + other);
        }

        public SVector Scale(SVector other)
        {
            return new SVector(X * other.X, Y * other.Y, Z * other.Z);
        }

        public SVector Scale(float other)
        {
            return new SVector(X * other, Y * other, Z * other);
        }

        public SVector Divide(SVector other)
        {
            return new SVector(X / other.X, Y / other.Y, Z / other.Z);
        }

        public SVector Divide(float other)
        {
            return new SVector(X / other, Y / other, Z / other);
        }

        public float Magnitude
        {
            get { return (float) Math.Sqrt(X * X + Y * Y + Z * Z); }
        }

        public SVector Normalised
        {
            get
            {
                var mag = Magnitude;
                return new SVector(X / mag, Y / mag, Z / mag);
            }
        }

        public float Distance(SVector other)
        {
            var dx = X - other.X;
            var dy = Y - other.Y;
            var dz = Z - other.Z;
            return (float)Math.Sqrt(dx*dx+dy*dy+dz*dz);
        }

        public float SquareDistance(SVector other)
        {
            var dx = X - other.X;
            var dy = Y - other.Y;
            var dz = Z - other.Z;
            return dx*dx+dy*dy+dz*dz;
        }

        public bool InRange(SVector other, float range)
        {
            return SquareDistance(other) <= (range*range);
        }

        public SVector Cross(SVector other)
        {
            return new SVector(Vector3.Cross(new Vector3(X,Y,Z), new Vector3(other.X, other.Y, other.Z)));
        }

        public SVector Lerp(SVector other, float t)
        {
            return new SVector(Vector3.Lerp(new Vector3(X,Y,Z), new Vector3(other.X, other.Y, other.Z), t));
        }

        public SVector Slerp(SVector other, float t)
        {
            return new SVector(Vector3.Slerp(new Vector3(X,Y,Z), new Vector3(other.X, other.Y, other.Z), t));
        }

        public SVector MoveTowards(SVector other, float maxDistance)
        {
            return new SVector(Vector3.MoveTowards(new Vector3(X, Y, Z), new Vector3(other.X, other.Y, other.Z),
                maxDistance));
        }

        public float Dot(SVector other)
        {
            return Vector3.Dot(new Vector3(X,Y,Z), new Vector3(other.X, other.Y, other.Z));
        }

        internal Vector3 ToUnityVector()
        {
            return new Vector3(X,Y,Z);
        }

        public static SVector operator +(SVector a, SVector b)
        {
            return a.Add(b);
        }

        public static SVector operator -(SVector a, SVector b)
        {
            return a.Add(b*-1);
        }

        public static SVector operator *(SVector a, SVector b)
        {
            return a.Scale(b);
        }

        public static SVector operator /(SVector a, SVector b)
        {
            return a.Divide(b);
        }

        public static SVector operator *(SVector a, float b)
        {
            return a.Scale(b);
        }

        public static SVector operator /(SVector a, float b)
        {
            return a.Divide(b);
        }

        public static SVector operator +(SVector a, float b)
        {
            return a.Add(b);
        }

        public static SVector operator -(SVector a, float b)
        {
            return a.Add(b*-1);
        }

        public bool Equals(SVector other)
        {
            return other.X == X && other.Y == Y && other.Z == Z;
        }

        public override string ToString()
        {
            return "[" + X + ", " + Y + ", " + Z + "]";
        }
    }
}
