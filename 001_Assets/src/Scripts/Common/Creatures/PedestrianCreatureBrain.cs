/*
 * Keeps a creature at an offset from a target transform every frame by steering a NavMeshAgent:
 * behind and left of a non-creature target, in front of a creature target. Awake drops the agent
 * when the scene has no nav mesh, which makes every movement method do nothing. Update teleports
 * when the creature is far away, re-paths when the point moves, and otherwise turns in place.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Linq;
using App;

// Makes a creature follow a target, ignoring certain business rules, such as territory.
[RequireComponent(typeof(NavMeshAgent))]
public class CreaturePedestrian : MonoBehaviour, ICreatureLocomotion
{
	public Transform Target;
	[Tooltip("Teleport when the player is this many meters away from the critter.")]
	public float TeleportDistance = 10f;
	NavMeshAgent Agent;

	Vector3 _lastTarget;
	bool _targetIsCreature;

	public void Awake()
	{
		Agent = GetComponent<NavMeshAgent>();

		if (!WorldManager.SceneUsingNavMesh)
		{
			Agent = null;
		}
	}

	public void Stop()
	{
		if (Agent != null)
		{
			Agent.isStopped = true;
		}
	}

	// Update is called once per frame
	public void Update()
	{
		if (Target == null) return;

		Vector3 Position;
		if (!_targetIsCreature)
		{
			// The point sits 1.5 m behind and 1.2 m left of the target, along the target's own
			// axes.
			Position = Target.position + (Target.forward * -1.5f) + (Target.right * -1.2f);
		}
		else {
			Position = Target.position + (Target.forward * 1.65f);
		}

		if (Agent != null)
		{
			// With the default of 10, a point 12 m away makes the agent warp instead of walk.
			if (!Vector3Utils.InRange(transform.position, Position, TeleportDistance))
			{
				var Close = Agent.Warp(Position);
			}
			else {
				// SetDestination is called only when the point has drifted more than 0.1 m.
				if (!Vector3Utils.InRange(_lastTarget, Position, 0.1f))
				{
					Agent.updateRotation = true;
					var WalkSucessful = Agent.SetDestination(Position);
					_lastTarget = Position;
				}
				else
				{
					if (_targetIsCreature)
					{
						Agent.updateRotation = false;
						// The agent stops steering rotation, and the body turns at up to 180
						// degrees per second to the target's heading plus 180, which faces the
						// target.
						transform.eulerAngles = new Vector3(0, Mathf.MoveTowardsAngle(transform.eulerAngles.y, Target.eulerAngles.y + 180, 180 * Time.deltaTime));
					}
					else
					{
						Agent.updateRotation = false;
						transform.eulerAngles = new Vector3(0, Mathf.MoveTowardsAngle(transform.eulerAngles.y, Target.eulerAngles.y + 0, 180 * Time.deltaTime));
					}
				}
			}
		}
	}

	public void SetFollowTarget(Transform target, bool isCritter)
	{
		Target = target;
		_targetIsCreature = isCritter;

		if (Agent != null)
		{
			Agent.isStopped = false;
		}
	}

	public void GoToPosition(Vector3 position)
	{
		if (Agent != null)
		{
			var walkSucessful = Agent.SetDestination(position);
			Agent.isStopped = false;
		}
	}

	public Vector3 Velocity
	{
		get
		{
			if (Agent != null)
			{
				// Local space, so z is forward speed.
				return transform.InverseTransformVector(Agent.velocity);
			}
			else {
				return Vector3.zero;
			}
		}
	}
}
