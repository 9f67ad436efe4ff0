/*
 * Drives one timed prop for an avatar effect. FrameUpdate is called with the effect's running
 * time. It creates the prop once inside the StartTime to EndTime window, pins it each frame to a
 * bone or to the root of the chosen participant, and removes it once time passes EndTime.
 * Initialise must run first, because the avatars are read from the stored effect.
 */
using System;
using UnityEngine;
using ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class AvatarEffectObjectBaseInternal : AvatarEffectBase 
{
	[Header("Event")]
	public GameObject Object;
	public float StartTime;
    public float EndTime;

	[Header("Positioning")]
	public AvatarParticipants Participant; 
	public HumanBodyBones Destination;
	public bool PlaceAtOrigin;

    GameObject _instantiated;
	private AvatarEffectBaseInternal _effect;
    /// <summary>
    /// Stays true after the first spawn, so the prop is created at most once per run even if
    /// _instantiated is later cleared.
    /// </summary>
    bool _started = false;

    /// <summary>
    /// Example: StartTime 1 and EndTime 3 give a duration of 2.
    /// </summary>
    public override float EffectDuration { get { return EndTime - StartTime; } }
    public override float EffectStartTime { get { return StartTime; } }

    public override void Initialise(AvatarEffectBaseInternal baseEffect)
    {
		_effect = baseEffect;
    }

    public override bool FrameUpdate(float time)
    {
		// Past EndTime the prop is removed and false tells the caller the effect is over. At
		// exactly EndTime neither this branch nor the window below applies, and true is returned.
		if(time > EndTime)
        {
            if(_instantiated != null)
            {
                Destroy(_instantiated);
            }
        }

        if(time > EndTime) { return false; }

        // Both bounds are exclusive: with StartTime 1 and EndTime 3, time 1 does nothing and time
        // 2 spawns and positions the prop.
        if(time > StartTime && time < EndTime)
        {
            if(_instantiated == null && !_started)
            {
                _started = true;
                // The object is first placed at the participant's transform position; the
                // placement below then moves it in the same frame.
                _instantiated = App.ObjectSpawner.FillArray(Object, Participant == AvatarParticipants.Initiator ? _effect.AvatarA.position : _effect.AvatarB.position, Quaternion.identity);
                _instantiated.transform.parent = transform;
            }

            Animator animator = null;
			if(Participant == AvatarParticipants.Initiator)
            {
                animator = _effect.AvatarA.GetComponentInChildren<Animator>();
            }else
            {
                animator = _effect.AvatarB.GetComponentInChildren<Animator>();
            }

            // PlaceAtOrigin snaps to the root of the animator's hierarchy instead of the
            // Destination bone, copying both position and rotation.
            if(!PlaceAtOrigin)
            {
                _instantiated.transform.position = animator.GetBoneTransform(Destination).position;
                _instantiated.transform.rotation = animator.GetBoneTransform(Destination).rotation;
            }else
            {
                _instantiated.transform.position = animator.transform.root.position;
                _instantiated.transform.rotation = animator.transform.root.rotation;
            }
            
        }

        return true;
    }
}
