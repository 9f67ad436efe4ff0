/*
 * Exposes a Unity NavMeshAgent to scripts: each property and method reads or writes the held agent
 * directly, and the wrapper keeps no state of its own. Vector values cross as SVector, built fresh
 * on each read and turned back with ToUnityVector on each write. Changing a returned SVector
 * therefore does not move the agent until it is assigned back. Path requests such as
 * SetDestination complete later, so scripts poll PathPending, HasPath and RemainingDistance to
 * follow them.
 */
using TeldeVik.Scripting.Types;
using UnityEngine;
using UnityEngine.AI;
// ReSharper disable ConvertPropertyToExpressionBody

namespace TeldeVik.Scripting.Components {
    // Component: NavMeshAgent
    public class SNavMeshAgent {
        /// <summary>
        /// Set once in the constructor; every member forwards to this agent.
        /// </summary>
        private readonly NavMeshAgent _target;

        internal SNavMeshAgent(NavMeshAgent target) {
            this._target = target;
        }

        public bool Enabled {
            get => _target.enabled;
            set => _target.enabled = value;
        }

        public float Accelleration {
            get => _target.acceleration;
            set => _target.acceleration = value;
        }

        public float AngularSpeed {
            get => _target.angularSpeed;
            set => _target.angularSpeed = value;
        }

        /// <summary>
        /// Bitmask of the navmesh areas the agent may walk, one bit per area index, matching the
        /// indices passed to GetAreaCost and SetAreaCost.
        /// </summary>
        public int AreaMask {
            get => _target.areaMask;
            set => _target.areaMask = value;
        }

        public bool AutoRepath {
            get => _target.autoRepath;
            set => _target.autoRepath = value;
        }

        public bool AutoBraking {
            get => _target.autoBraking;
            set => _target.autoBraking = value;
        }

        public bool AutoTraverseOffMeshLink {
            get => _target.autoTraverseOffMeshLink;
            set => _target.autoTraverseOffMeshLink = value;
        }

        public int AvoidancePriority {
            get => _target.avoidancePriority;
            set => _target.avoidancePriority = value;
        }

        public float BaseOffset {
            get => _target.baseOffset;
            set => _target.baseOffset = value;
        }

        public SVector DesiredVelocity => new SVector(_target.desiredVelocity);

        public SVector Destination {
            get => new SVector(_target.destination);
            set => _target.destination = value.ToUnityVector();
        }

        public bool HasPath => _target.hasPath;

        public float Height {
            get => _target.height;
            set => _target.height = value;
        }

        public bool IsOnNavMesh => _target.isOnNavMesh;

        public bool IsOnOffMeshLink => _target.isOnOffMeshLink;

        public bool IsPathStale => _target.isPathStale;

        /// <summary>
        /// Read-write simulated position, used when UpdatePosition is false so a script can move
        /// the transform itself while the agent keeps its own position.
        /// </summary>
        public SVector NextPosition {
            get => new SVector(_target.nextPosition);
            set => _target.nextPosition = value.ToUnityVector();
        }

        public SVector PathEndPosition => new SVector(_target.pathEndPosition);

        public bool PathPending => _target.pathPending;

        public float Radius {
            get => _target.radius;
            set => _target.radius = value;
        }
        
        public float RemainingDistance => _target.remainingDistance;

        public float Speed {
            get => _target.speed;
            set => _target.speed = value;
        }

        public SVector SteeringTarget => new SVector(_target.steeringTarget);

        public float StoppingDistance {
            get => _target.stoppingDistance;
            set => _target.stoppingDistance = value;
        }

        public bool UpdatePosition {
            get => _target.updatePosition;
            set => _target.updatePosition = value;
        }

        public bool UpdateRotation {
            get => _target.updateRotation;
            set => _target.updateRotation = value;
        }

        public SVector Velocity => new SVector(_target.velocity);
        
        public float GetAreaCost(int areaIndex) => _target.GetAreaCost(areaIndex);

        /// <summary>
        /// Moves by a relative offset rather than toward a destination, with the agent kept on the
        /// navmesh.
        /// </summary>
        public void Move(SVector movement) => _target.Move(movement.ToUnityVector());

        public void Resume() => _target.Resume();

        public void SetAreaCost(int areaIndex, float cost) => _target.SetAreaCost(areaIndex, cost);

        public void Stop() => _target.Stop();

        /// <summary>
        /// The bool result stays in a local, so scripts learn the outcome through PathPending and
        /// HasPath.
        /// </summary>
        public void SetDestination(SVector position) {
            // Might return false, but the call completes asyncronously
            var res = _target.SetDestination(position.ToUnityVector());
        }

        /// <summary>
        /// Teleports the agent to the given point through NavMeshAgent.Warp; as in SetDestination,
        /// the result is held in a local and not returned.
        /// </summary>
        public void Wrap(SVector position) {
            // Might return false, but the call completes asyncronously
            var res = _target.Warp(position.ToUnityVector());
        }
    }
}
