/*
 * Plays a paired animation on the two avatars of the AvatarEffectBaseInternal passed to
 * Initialise, which must be called before FrameUpdate because every step reads Effect. On the
 * first update after StartTime it can fix both avatars' heights, freezes their movement, saves B's
 * movement-root pose and snaps B onto A's, then plays ClipA on A and ClipB on B. Each update then
 * applies the IK targets whose windows are open and turns off IK on an avatar that has none. Once
 * StartTime plus the longer clip's length has passed, a single teardown idles both avatars, resets
 * heights, frees movement, disables IK and restores B's pose.
 */
using System;
using UnityEngine;
using ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class AvatarMultiAnimationEffectBaseInternal : AvatarEffectBase 
{
	public AnimationClip ClipA;
    public AnimationClip ClipB;

    public float DistanceApart;
    public float StartTime;

    public bool FixAvatarHeights = true;

    /// <summary>
    /// One timed IK instruction: while its window is open, Participant's Target limb reaches toward
    /// the Destination bone on the other avatar.
    /// </summary>
    [Serializable]
    public class MultiEffectIK
    {
        public AvatarParticipants Participant;
        public AvatarIKGoal Target;
        public HumanBodyBones Destination;        
        /// <summary>
        /// StartTime and EndTime are offsets from the effect's StartTime, not absolute times.
        /// </summary>
        public float StartTime;
        public float EndTime;
        public float Weight = 1.0f;
    }

    public MultiEffectIK[] IKTargets;

    internal bool Started;
    internal bool Ended;
    internal AvatarEffectBaseInternal Effect;
    internal float Duration;

    internal Vector3 originalPositionA;
    internal Quaternion originalRotationA;
    internal Vector3 originalPositionB;
    internal Quaternion originalRotationB;

    /// <summary>
    /// The longer of the two clips, e.g. clips of 2.5 s and 4 s give 4 s; FrameUpdate stores the
    /// same value in Duration when playback starts.
    /// </summary>
    public override float EffectDuration { get { return Mathf.Max(ClipA.length, ClipB.length); } }
    public override float EffectStartTime { get { return StartTime; } }

    public override void Initialise(AvatarEffectBaseInternal baseEffect)
    {
        Effect = baseEffect;
    }

    public override bool FrameUpdate(float time)
    {
        // Before StartTime nothing is touched and the effect reports itself as still running.
        if(time < StartTime) { return true; }

        // Duration is still 0 until the start branch sets it, so Started must be part of this
        // test. Example: StartTime 10 and clips of 3 s and 4.5 s end on the first update after
        // 14.5.
        if (Started && time > StartTime + Duration)
        {
            // Ended makes the teardown run once; because it is set before the return, this branch
            // returns false every time, and the IK block below is never reached after the end.
            if(!Ended)
            {
                Debug.Log("Ending Multiperson Animation");
                Ended = true;

                    var animationA = Effect.AvatarA.GetComponentInChildren<AvatarAnimatorBaseInternal>();
                    if (animationA != null)
                    {
                        animationA.ForceIdle();
                    }

                    var animationB = Effect.AvatarB.GetComponentInChildren<AvatarAnimatorBaseInternal>();
                    if (animationB != null)
                    {
                        animationB.ForceIdle();
                    }
                                   
                // Heights are only touched when they were fixed at the start, which keeps both
                // branches under the same FixAvatarHeights flag.
                if (FixAvatarHeights)
                {
                    var avB = Effect.AvatarA.GetComponentInChildren<AvatarLoaderBaseInternal>();
                    if (avB != null)
                    {
                        avB.ResetHeightToDefault();
                    }

                    var avA = Effect.AvatarB.GetComponentInChildren<AvatarLoaderBaseInternal>();
                    if (avA != null)
                    {
                        avA.ResetHeightToDefault();
                    }
                }
                                             
                // Controllers are searched from each avatar's root, so a controller anywhere in
                // that hierarchy is found; movement was turned off at the start.
                var controllerB = Effect.AvatarB.root.GetComponentInChildren<AvatarControllerBaseInternal>();
                if (controllerB != null)
                {
                    controllerB.CanMove = true;
                }

                var controllerA = Effect.AvatarA.root.GetComponentInChildren<AvatarControllerBaseInternal>();
                if (controllerA != null)
                {
                    controllerA.CanMove = true;
                }

                var endIKTaskA = Effect.AvatarA.GetComponentInChildren<AvatarIKTaskBaseInternal>();
                if (endIKTaskA != null)
                {
                    endIKTaskA.Active = false;
                }

                var endIKTaskB = Effect.AvatarB.GetComponentInChildren<AvatarIKTaskBaseInternal>();
                if (endIKTaskB != null)
                {
                    endIKTaskB.Active = false;
                }

                // Only B is moved back to the pose saved at the start; A stays wherever its
                // animation left it.
                AvatarLoaderUtils.FindMovementRoot(Effect.AvatarB.transform).transform.position = originalPositionB;
                AvatarLoaderUtils.FindMovementRoot(Effect.AvatarB.transform).transform.rotation = originalRotationB;
            }

            return !Ended;
        }

        // The test is strict, so an update exactly at StartTime starts nothing but still goes
        // through the IK block.
        if(time > StartTime && !Started)
        {
            Debug.Log("Starting Multiperson Animation on " + Effect.AvatarA.name +  "/" + Effect.AvatarB.name);
            Started = true;

            if (FixAvatarHeights)
            {
                var avA = Effect.AvatarA.GetComponentInChildren<AvatarLoaderBaseInternal>();
                if (avA != null)
                {
                    avA.ResetHeightToFixed();
                }

                var avB = Effect.AvatarB.GetComponentInChildren<AvatarLoaderBaseInternal>();
                if (avB != null)
                {
                    avB.ResetHeightToFixed();
                }
            }

            var controllerB = Effect.AvatarB.root.GetComponentInChildren<AvatarControllerBaseInternal>();
            if (controllerB != null)
            {
                controllerB.CanMove = false;
            }

            var controllerA = Effect.AvatarA.root.GetComponentInChildren<AvatarControllerBaseInternal>();
            if (controllerA != null)
            {
                controllerA.CanMove = false;
            }

            // B's pose must be saved before the snap below overwrites it, because the teardown
            // restores it.
            originalPositionB = AvatarLoaderUtils.FindMovementRoot(Effect.AvatarB).transform.position;
            originalRotationB = AvatarLoaderUtils.FindMovementRoot(Effect.AvatarB).transform.rotation;

            // Placing B at A's root position and rotation gives both clips the same origin.
            AvatarLoaderUtils.FindMovementRoot(Effect.AvatarB).transform.position = AvatarLoaderUtils.FindMovementRoot(Effect.AvatarA).transform.position;
            AvatarLoaderUtils.FindMovementRoot(Effect.AvatarB).transform.rotation = AvatarLoaderUtils.FindMovementRoot(Effect.AvatarA).transform.rotation;

            var animationA = Effect.AvatarA.GetComponentInChildren<AvatarAnimatorBaseInternal>();
            var animationB = Effect.AvatarB.GetComponentInChildren<AvatarAnimatorBaseInternal>();

            float timePlaying = animationA.PlayAnimation(ClipA);
            float timeWaiting = animationB.PlayAnimation(ClipB);

            // This sets the end time tested at the top of later updates.
            Duration = Mathf.Max(ClipA.length, ClipB.length);

        }

        if(IKTargets.Length != 0)
        {
            // These flags record whether any IK window is open for each avatar during this update.
            bool hasA = false;
            bool hasB = false;

            Animator aAnimator = Effect.AvatarA.GetComponentInChildren<Animator>();
            Animator bAnimator = Effect.AvatarB.GetComponentInChildren<Animator>();

            foreach(var IKPoint in IKTargets)
            {
                // Both bounds are strict and offset by StartTime: with StartTime 10, a target with
                // window 1 to 2 is active only for 11 < time < 12.
                if(IKPoint.StartTime + StartTime < time && IKPoint.EndTime + StartTime > time)
                {
                    // Any participant other than Initiator is treated as avatar B.
                    if(IKPoint.Participant == AvatarParticipants.Initiator)
                        hasA = true;
                    else hasB = true;

                    if(IKPoint.Participant == AvatarParticipants.Initiator)
                    {

                        // The IK task lives on the animator's GameObject and is added the first
                        // time it is needed, so later updates reuse the same component.
                        AvatarIKTaskBaseInternal IKTask = aAnimator.GetComponent<AvatarIKTaskBaseInternal>();

                        if(IKTask == null)
                        {
                            IKTask = aAnimator.gameObject.AddComponent<AvatarIKTaskBaseInternal>();
                        }

                        IKTask.Active = true;
                        IKTask.Weight = IKPoint.Weight;
                        IKTask.Goal = IKPoint.Target;                        
                        // The target is the other avatar's bone position at this update, so it is
                        // sampled again each frame and follows the bone. When windows for the same
                        // avatar overlap, the later array entry overwrites the earlier one.
                        IKTask.Target = bAnimator.GetBoneTransform(IKPoint.Destination).position;
                        
                    }else
                    {
                        AvatarIKTaskBaseInternal IKTask = bAnimator.GetComponent<AvatarIKTaskBaseInternal>();

                        if (IKTask == null)
                        {
                            IKTask = bAnimator.gameObject.AddComponent<AvatarIKTaskBaseInternal>();
                        }

                        IKTask.Active = true;
                        IKTask.Weight = IKPoint.Weight;
                        IKTask.Goal = IKPoint.Target;
                        IKTask.Target = aAnimator.GetBoneTransform(IKPoint.Destination).position;
                    }

                }
            }

            // Past the check at the top, time is already at least StartTime, so this only skips
            // the update exactly at StartTime.
            if(time > StartTime)
            {
                // An avatar with no open window this update has its existing IK task switched off
                // and keeps no stale target.
                if(!hasA || !hasB)
                {
                    if(!hasA)
                    {
                        var IKTaskA = aAnimator.GetComponent<AvatarIKTaskBaseInternal>();

                        if(IKTaskA != null)
                        {
                            IKTaskA.Active = false;
                        }
                    }

                    if(!hasB)
                    {
                        var IKTaskB = bAnimator.GetComponent<AvatarIKTaskBaseInternal>();

                        if(IKTaskB != null)
                        {
                            IKTaskB.Active = false;
                        }
                    }
                                      
                }                
            }
        }
        
        // Reaching this point means the teardown has not run, so the effect is still running.
        return !Ended;
    }
}
