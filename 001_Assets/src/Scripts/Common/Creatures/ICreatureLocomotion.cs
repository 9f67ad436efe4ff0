/*
 * The movement a creature offers: stop, follow a transform, go to a point, and report its
 * velocity.
 */
using UnityEngine;

public interface ICreatureLocomotion {
	void Stop();
	void SetFollowTarget(Transform target, bool isCritter);
	void GoToPosition(Vector3 position);
	Vector3 Velocity { get; }
}
