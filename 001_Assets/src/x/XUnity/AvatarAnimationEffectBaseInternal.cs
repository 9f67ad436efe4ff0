/*
 * Plays one animation clip on one of a gesture's two avatars, driven by the owning effect's
 * per-frame clock. Initialise picks the animator under the initiator or recipient transform.
 * FrameUpdate starts the clip once gesture time passes StartTime and stops it once StartTime plus
 * the duration returned by the animator has passed. When FixAvatarHeight is set, Play disables
 * that avatar's character controller and movement and fixes its height, and Stop restores them.
 */
using UnityEngine;

[AddComponentMenu("")]
public class AvatarAnimationEffectBaseInternal : AvatarEffectBase
{
    /// <summary>
    /// The animation clip to play back
    /// </summary>
	public AnimationClip Clip;

    /// <summary>
    /// The participant the animation is for
    /// </summary>
	public AvatarParticipants Participant;

    /// <summary>
    /// The time to start the animation (relative to gesture start)
    /// </summary>
	public float StartTime;

    /// <summary>
    /// Whether this animation effect has started or not
    /// </summary>
	internal bool Started;

    /// <summary>
    /// Whether this animation effect has finished or not
    /// </summary>
	internal bool Ended;

    /// <summary>
    /// The duration of this animation
    /// </summary>
	internal float Duration;

    /// <summary>
    /// Whether to update the avatar's height to zero when played
    /// <remarks>Required for situations where the CharacterController does not match the animation, e.g. sitting.</remarks>
    /// </summary>
	public bool FixAvatarHeight;

    /// <summary>
    /// Our assigned animation controller
    /// </summary>
	internal AvatarAnimatorBaseInternal AnimationController;

    /// <summary>
    /// Our parent AvatarEffectBaseInternal class
    /// </summary>
	internal AvatarEffectBaseInternal Effect;

    public override float EffectDuration => Clip.length;

    public override float EffectStartTime => StartTime;

    /// <summary>
    /// Both flags are cleared here so the clip can play again when the owner re-initialises its
    /// effects, as it does on each looped repeat. Any Participant other than Initiator selects
    /// AvatarB.
    /// </summary>
    public override void Initialise(AvatarEffectBaseInternal baseEffect)
    {
        Effect = baseEffect;
        Started = Ended = false;

        if(Participant == AvatarParticipants.Initiator)
        {
            AnimationController = baseEffect.AvatarA.GetComponentInChildren<AvatarAnimatorBaseInternal>();
        }
        else
        {
            AnimationController = baseEffect.AvatarB.GetComponentInChildren<AvatarAnimatorBaseInternal>();
        }
    }

    public override void Play()
    {
        // Makes Play run once per initialisation; a second call would restart the clip and repeat
        // the height fix.
        if(Started)
        {
            return;
        }

        Started = true;

        // Duration comes from the animator rather than Clip.length, and FrameUpdate uses it to
        // decide when to stop.
        Duration = AnimationController.PlayAnimation(Clip);

        // Disabling the CharacterController and movement keeps them from working against a clip
        // whose pose doesn't match the controller, such as sitting. Each component is looked up
        // under the avatar's root and skipped when absent.
        if(FixAvatarHeight)
        {
            if(Participant == AvatarParticipants.Initiator)
            {
                CharacterController controller = Effect.AvatarA.root.GetComponentInChildren<CharacterController>();

                if(controller != null)
                {
                    controller.enabled = false;
                }

                AvatarControllerBaseInternal input = Effect.AvatarA.root.GetComponentInChildren<AvatarControllerBaseInternal>();

                if(input != null)
                {
                    input.CanMove = false;
                }

                AvatarLoaderBaseInternal loader = Effect.AvatarA.root.GetComponentInChildren<AvatarLoaderBaseInternal>();

                if(loader != null)
                {
                    loader.ResetHeightToFixed();
                }
            }
            else
            {
                CharacterController controller = Effect.AvatarB.root.GetComponentInChildren<CharacterController>();

                if(controller != null)
                {
                    controller.enabled = false;
                }

                AvatarControllerBaseInternal input = Effect.AvatarB.root.GetComponentInChildren<AvatarControllerBaseInternal>();

                if(input != null)
                {
                    input.CanMove = false;
                }

                AvatarLoaderBaseInternal loader = Effect.AvatarB.root.GetComponentInChildren<AvatarLoaderBaseInternal>();

                if(loader != null)
                {
                    loader.ResetHeightToFixed();
                }
            }
        }

        base.Play();
    }

    public override void Stop()
    {
        // The Ended guard runs ForceIdle and the restore only once, even if Stop is called again;
        // base.Stop still runs on every call.
        if(!Ended)
        {
            Ended = true;

            AnimationController.ForceIdle();

            // Undoes what Play changed: re-enables the controller and movement and returns the
            // height to its default.
            if(FixAvatarHeight)
            {
                if(Participant == AvatarParticipants.Initiator)
                {
                    CharacterController controller = Effect.AvatarA.root.GetComponentInChildren<CharacterController>();

                    if(controller != null)
                    {
                        controller.enabled = true;
                    }

                    AvatarControllerBaseInternal input = Effect.AvatarA.root.GetComponentInChildren<AvatarControllerBaseInternal>();

                    if(input != null)
                    {
                        input.CanMove = true;
                    }

                    AvatarLoaderBaseInternal loader = Effect.AvatarA.root.GetComponentInChildren<AvatarLoaderBaseInternal>();

                    if(loader != null)
                    {
                        loader.ResetHeightToDefault();
                    }
                }
                else
                {
                    CharacterController controller = Effect.AvatarB.root.GetComponentInChildren<CharacterController>();

                    if(controller != null)
                    {
                        controller.enabled = true;
                    }

                    AvatarControllerBaseInternal input = Effect.AvatarB.root.GetComponentInChildren<AvatarControllerBaseInternal>();

                    if(input != null)
                    {
                        input.CanMove = true;
                    }

                    AvatarLoaderBaseInternal loader = Effect.AvatarB.root.GetComponentInChildren<AvatarLoaderBaseInternal>();

                    if(loader != null)
                    {
                        loader.ResetHeightToDefault();
                    }
                }
            }
        }

        base.Stop();
    }

    /// <summary>
    /// The time argument is seconds since the gesture started. Example: StartTime 1 and a returned
    /// duration of 2 start the clip on the first frame after time 1, and at time 3.1 (past 1 + 2)
    /// Stop runs and false is returned.
    /// </summary>
    public override bool FrameUpdate(float time)
    {
        if(time > StartTime)
        {
            if(!Started)
            {
                Play();

                // Returning on the starting frame skips the stop check until a later frame.
                return true;
            }
        }

        // Started is required because Duration is only set by Play.
        if(Started && time > StartTime + Duration && !Ended)
        {
            Debug.Log("Stopping animation after " + time + ", duration was " + Duration);

            Stop();

            return false;
        }

        // True while not ended, so before StartTime the effect keeps the owning gesture alive;
        // after Stop it reports finished.
        return !Ended;
    }
}
