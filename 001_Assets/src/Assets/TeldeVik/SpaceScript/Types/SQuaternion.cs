using System;
using UnityEngine;
// ReSharper disable InconsistentNaming

// ReSharper disable once CheckNamespace
namespace TeldeVik.Scripting.Types
{
    // Usage of the Unity Quaternion and Vector3 does not add
    // to the footprint of the DLL. It reuses what is already
    // in the Unity libraries. Also, using the Unity objects
    // allows for easier interaction with the underlying
    // scene, also calculations can be guaranteed to be
    // consistent.
    public struct SQuaternion : IEquatable<SQuaternion>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public SQuaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public SQuaternion(float x, float y, float z)
        {
            var q = Quaternion.Euler(x,y,z);
            X = q.x;
            Y = q.y;
            Z = q.z;
            W = q.w;
        }

        public SQuaternion(SVector axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis.ToUnityVector());
            X = q.x;
            Y = q.y;
            Z = q.z;
            W = q.w;
        }

        public SQuaternion(SVector forward)
        {
            var q = Quaternion.LookRotation(forward.ToUnityVector(), Vector3.up);
            X = q.x;
            Y = q.y;
            Z = q.z;
            W = q.w;
        }

        public SQuaternion(SVector forward, SVector up)
        {
            var q = Quaternion.LookRotation(forward.ToUnityVector(), up.ToUnityVector());
            X = q.x;
            Y = q.y;
            Z = q.z;
            W = q.w;
        }

        internal SQuaternion(Quaternion q)
        {
            X = q.x;
            Y = q.y;
            Z = q.z;
            W = q.w;
        }

        public static readonly SQuaternion Identity = new SQuaternion(0,0,0,1);

        // ReSharper disable once MemberCanBePrivate.Global
        public static SQuaternion New(float x, float y, float z, float w)
        {
            return new SQuaternion(x,y,z,w);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public static SQuaternion Euler(float x, float y, float z)
        {
            return new SQuaternion(x,y,z);
        }

        public override string ToString()
        {
            return $"[{X:F6},{Y:F6},{Z:F6},{W:F6}]";
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public static SQuaternion AngleAxis(SVector axis, float angle)
        {
            return new SQuaternion(axis, angle);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public static SQuaternion LookRotation(SVector forward)
        {
            return new SQuaternion(forward);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public static SQuaternion LookRotation(SVector forward, SVector up)
        {
            return new SQuaternion(forward, up);
        }

        public SVector EulerAngles
        {
            get { return new SVector(ToUnityQuaternion().eulerAngles); }
        }

        public static SVector operator *(SQuaternion a, SVector b)
        {
            return new SVector(a.ToUnityQuaternion()*b.ToUnityVector());
        }

        public static SQuaternion operator *(SQuaternion a, SQuaternion b)
        {
            return new SQuaternion(a.ToUnityQuaternion()*b.ToUnityQuaternion());
        }

        public float Angle(SQuaternion b)
        {
            return Quaternion.Angle(ToUnityQuaternion(), b.ToUnityQuaternion());
        }

        public SQuaternion Lerp(SQuaternion b, float t)
        {
            return new SQuaternion(Quaternion.Lerp(ToUnityQuaternion(), b.ToUnityQuaternion(), t));
        }

        public SQuaternion Slerp(SQuaternion b, float t)
        {
            return new SQuaternion(Quaternion.Slerp(ToUnityQuaternion(), b.ToUnityQuaternion(), t));
        }

        public SQuaternion RotateTowards(SQuaternion b, float delta)
        {
            return new SQuaternion(Quaternion.RotateTowards(ToUnityQuaternion(), b.ToUnityQuaternion(), delta));
        }

        public float Dot(SQuaternion b)
        {
            return Quaternion.Dot(ToUnityQuaternion(), b.ToUnityQuaternion());
        }

        public static SQuaternion FromToRotation(SVector a, SVector b)
        {
            return new SQuaternion(Quaternion.FromToRotation(a.ToUnityVector(), b.ToUnityVector()));
        }

        public SQuaternion Inverse
        {
            get { return new SQuaternion(UnityEngine.Quaternion.Inverse(ToUnityQuaternion())); }
        }

        internal Quaternion ToUnityQuaternion()
        {
            return new Quaternion(X,Y,Z,W);
        }

        public bool Equals(SQuaternion other)
        {
            return other.X == X && other.Y == Y && other.Z == Z && other.W == W;
        }
    }
}
