/*
 * Lets scripts drive a Unity Rigidbody: properties forward straight to the body, converting
 * vectors and quaternions through SVector and SQuaternion. Forces, torques and moves are handed to
 * the physics engine and take effect on its next step. The owning SScript is kept only so that
 * SweepTestAll can wrap each physics hit with a reference back to that script.
 */
using System.Linq;
using TeldeVik.Scripting.Scene;
using TeldeVik.Scripting.Types;
using UnityEngine;
using RaycastHit = TeldeVik.Scripting.Scene.SPhysicsHit;

// ReSharper disable ConvertPropertyToExpressionBody

namespace TeldeVik.Scripting.Components {
    #region Rigidbody

    // Component: Rigidbody
    public class SRigidbody {
        private readonly Rigidbody _target;
        /// <summary>
        /// Owning script, passed to each SPhysicsHit built by SweepTestAll.
        /// </summary>
        private readonly SScript _script;

        public SRigidbody(Rigidbody target, SScript script) {
            _target = target;
            _script = script;
        }

        public float AngularDrag {
            get => _target.angularDrag;
            set => _target.angularDrag = value;
        }

        public SVector AngularVelocity {
            get => new SVector(_target.angularVelocity);
            set => _target.angularVelocity = value.ToUnityVector();
        }

        public SVector CenterOfMass {
            get => new SVector(_target.centerOfMass);
            set => _target.centerOfMass = value.ToUnityVector();
        }

        public float Drag {
            get => _target.drag;
            set => _target.drag = value;
        }

        public bool FreezeRotation {
            get => _target.freezeRotation;
            set => _target.freezeRotation = value;
        }

        /// <summary>
        /// While kinematic, forces and gravity no longer move the body; it moves only through
        /// MovePosition, MoveRotation or direct transform changes.
        /// </summary>
        public bool Kinematic {
            get => _target.isKinematic;
            set => _target.isKinematic = value;
        }

        public float Mass {
            get => _target.mass;
            set => _target.mass = value;
        }

        public float MaxAngularVelocity {
            get => _target.maxAngularVelocity;
            set => _target.maxAngularVelocity = value;
        }

        public float MaxDepenetrationVelocity {
            get => _target.maxDepenetrationVelocity;
            set => _target.maxDepenetrationVelocity = value;
        }

        public bool UseGravity {
            get => _target.useGravity;
            set => _target.useGravity = value;
        }

        public SVector Velocity {
            get => new SVector(_target.velocity);
            set => _target.velocity = value.ToUnityVector();
        }

        public SVector WorldCenterOfMass => new SVector(_target.worldCenterOfMass);

        /// <summary>
        /// The force weakens with distance from explosionPosition out to explosionRadius;
        /// upwardsModifier shifts the apparent origin so that objects get lifted.
        /// </summary>
        public void AddExplosionForce(float explosionForce, SVector explosionPosition, float explosionRadius, float upwardsModifier) =>
            _target.AddExplosionForce(explosionForce, explosionPosition.ToUnityVector(), explosionRadius, upwardsModifier);

        /// <summary>
        /// Uses Unity's default force mode, so the resulting change in velocity depends on mass.
        /// </summary>
        public void AddForce(SVector force) => _target.AddForce(force.ToUnityVector());

        public void AddForceAtPosition(SVector force, SVector position) => _target.AddForceAtPosition(force.ToUnityVector(), position.ToUnityVector());

        public void AddRelativeTorque(SVector torque) => _target.AddRelativeTorque(torque.ToUnityVector());

        public void AddTorque(SVector torque) => _target.AddTorque(torque.ToUnityVector());

        public SVector ClosestPointOnBounds(SVector input) => new SVector(_target.ClosestPointOnBounds(input.ToUnityVector()));

        public SVector GetPointVelocity(SVector worldPoint) => new SVector(_target.GetPointVelocity(worldPoint.ToUnityVector()));

        public SVector GetRelativePointVelocity(SVector point) => new SVector(_target.GetRelativePointVelocity(point.ToUnityVector()));

        public bool Sleeping => _target.IsSleeping();

        /// <summary>
        /// Moves the body during the next physics step, interpolating for kinematic bodies, rather
        /// than teleporting the transform.
        /// </summary>
        public void MovePosition(SVector point) => _target.MovePosition(point.ToUnityVector());

        public void MoveRotation(SQuaternion rotation) => _target.MoveRotation(rotation.ToUnityQuaternion());

        public void ResetCenterOfMass() => _target.ResetCenterOfMass();

        public void ResetIntertiaTensor() => _target.ResetInertiaTensor();

        /// <summary>
        /// Write-only: SetDensity recomputes Mass from the attached colliders' volume.
        /// </summary>
        public float Density { set => _target.SetDensity(value); }

        public void Sleep() => _target.Sleep();

        public void WakeUp() => _target.WakeUp();

        /// <summary>
        /// Triggers are skipped by passing QueryTriggerInteraction.Ignore; each hit along direction
        /// within distance becomes a new SPhysicsHit tied to the owning script.
        /// </summary>
        public RaycastHit[] SweepTestAll(SVector direction, float distance) => _target
            .SweepTestAll(direction.ToUnityVector(), distance, QueryTriggerInteraction.Ignore).Select(x => new RaycastHit(x, _script)).ToArray();
    }

    #endregion
}
