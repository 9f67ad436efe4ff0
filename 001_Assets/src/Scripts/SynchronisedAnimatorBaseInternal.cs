/*
 * Each frame, compares the Animator's base-layer position with a position taken from
 * NetworkBaseInternal.ServerTimeMilliseconds, and jumps the current state to that position when
 * the two differ by more than 100 milliseconds. Clients sharing the clock therefore show the same
 * point of a looping clip.
 */
using System;
using UnityEngine;

/// <summary>
/// Module for controlling clients to use synchronised animation steps.
/// </summary>
[RequireComponent(typeof(Animator))]
public class SynchronisedAnimatorBaseInternal : MonoBehaviour
{
    [Comment("Synchronises the animator playback state across all clients based on region server time.", 40, false), ReadOnly]
    public string StateName;

    Animator _target;

    public void Update()
    {
        // Fetch if null.
        if(this._target == null)
            this._target = this.GetComponent<Animator>();

        // Synchronize.
        if(this._target != null)
        {
            var state = this._target.GetCurrentAnimatorStateInfo(0);

            var length = state.length;

            var tick = NetworkBaseInternal.ServerTimeMilliseconds;

            var lengthNormalized = length * 1000;

            // Example: a 2.5 s clip gives 2500, and a tick of 7300 gives 7300 % 2500 = 2300 ms,
            // later played at 2300 / 2500 = 0.92.
            var stepPosition = tick % Mathf.FloorToInt(lengthNormalized);

            // normalizedTime % 1 drops completed loops, so 3.4 becomes 0.4, which is then compared
            // in milliseconds.
            if(Math.Abs(lengthNormalized * (state.normalizedTime % 1f) - stepPosition) > 100)
            {
                Debug.Log("Resynchronising animation based on network tick");

                // Wrap to tick position.
                this._target.Play(state.shortNameHash, 0, stepPosition / lengthNormalized);
            }
        }
    }
}
