using System.Linq;
using TeldeVik.Scripting.Types;
using UnityEngine;
// ReSharper disable InconsistentNaming

namespace TeldeVik.Scripting.Scene
{
    public class SPhysics
    {
        private readonly SScript script;

        public SPhysics(SScript sScript)
        {
            script = sScript;
        }

        public SPhysicsHit[] RayCast(SVector origin, SVector normal, float distance)
        {
            return Physics.RaycastAll(origin.ToUnityVector(), normal.ToUnityVector(), distance)
                .Select(x => new SPhysicsHit(x, script)).ToArray();
        }

        public SPhysicsHit[] SphereCast(SVector origin, float radius, float distance)
        {
            return Physics.SphereCastAll(origin.ToUnityVector(), radius, Vector3.up, distance)
                .Select(x => new SPhysicsHit(x, script)).ToArray();
        }

        public SPhysicsHit[] CapsuleCast(SVector origin, SVector end, float radius, float distance)
        {
            return
                Physics.CapsuleCastAll(origin.ToUnityVector(), end.ToUnityVector(), radius, Vector3.up, distance)
                    .Select(x => new SPhysicsHit(x, script)).ToArray();
        }

        public SPhysicsHit[] BoxCast(SVector origin, SVector extents, SVector direction, SQuaternion orientation, float distance)
        {
            return Physics.BoxCastAll(origin.ToUnityVector(), extents.ToUnityVector(), direction.ToUnityVector(), orientation.ToUnityQuaternion(), distance)
                .Select(x => new SPhysicsHit(x, script)).ToArray();
        }
    }
    
    // Defines a contact result received whilst
    // raycasting (and similar physics methods)
    public struct SPhysicsHit
    {
        public readonly SGameObject Object;
        public readonly SVector Position;
        public readonly SVector Normal;
        public readonly SVector UV;
        public readonly SVector UV2;
        public readonly float Distance;

        public SPhysicsHit(RaycastHit hit, SScript script)
        {
            Object = new SGameObject(hit.transform.gameObject, script);
            Position = new SVector(hit.point);
            Normal = new SVector(hit.normal);
            UV = new SVector(hit.textureCoord);
            UV2 = new SVector(hit.textureCoord2);
            Distance = hit.distance;
        }

        public SPhysicsHit(Collision hit, SScript script)
        {
            var averageContact = hit.contacts.FirstOrDefault();
            Object = new SGameObject(hit.transform.gameObject, script);
            Position = new SVector(averageContact.point);
            Normal = new SVector(averageContact.normal);
            Distance = averageContact.separation;
            UV = new SVector(0, 0, 0);
            UV2 = new SVector(0, 0, 0);
        }
    }
}
