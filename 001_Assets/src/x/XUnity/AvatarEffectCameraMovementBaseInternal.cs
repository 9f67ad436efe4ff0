/*
 * Plays a cloned legacy Animation prefab as a camera path for an avatar effect and drives the
 * fixed camera from one of its child transforms. Initialise must run first: it stores the host
 * effect, clones the prefab under this object, stops the clone's autoplay, looks up the child and
 * focus transforms by name, and fills in a blank EndTime. FrameUpdate then gets the time since the
 * host started. Within StartTime to EndTime it plays the animation, switches to the fixed camera,
 * and copies the child's pose onto it. After EndTime, or when the camera toggle is off, it
 * restores the player camera and focus.
 */
using App;
using UnityEngine;

/// <summary>
/// Internal class for playback of legacy animations used in cutscenes
/// </summary>
[AddComponentMenu("")]
public class AvatarEffectCameraMovementBaseInternal : AvatarEffectBase
{
    /// <summary>
    /// The legacy clip
    /// </summary>
    public GameObject LegacyAnimationClip;

    public string ChildName;

    public string FocusName;

    /// <summary>
    /// The forward axis
    /// </summary>
	public Vector3 ForwardAxis = Vector3.forward;

    /// <summary>
    /// The 'up' axis
    /// </summary>
	public Vector3 UpAxis = Vector3.up;

	public bool TweakAxis;
    public bool TweakPosition;
    public Vector3 Offset;
    public float ForwardOffset;
	
    /// <summary>
    /// Ignore our rotation data as provided by the cutscene? 
    /// </summary>
	public bool IgnoreRotation;

    public float StartTime;
    public float EndTime;

    internal GameObject Clip;
    internal Transform Child;
    internal Transform Focus;
    internal AvatarEffectBaseInternal Effect;

    /// <summary>
    /// Whether we should reset or not
    /// </summary>
    internal bool Reset;

    /// <summary>
    /// The larger of the configured span and the prefab's clip length. For example, StartTime 2,
    /// EndTime 5 and a 4 second clip give max(3, 4) = 4.
    /// </summary>
    public override float EffectDuration => Mathf.Max(EndTime - StartTime, ComponentFinder.GetAnimation(LegacyAnimationClip).clip.length);

    public override float EffectStartTime => StartTime;

    public override void Initialise(AvatarEffectBaseInternal baseEffect)
    {
        this.Effect = baseEffect;

        // Players who are not participating get no clone, and FrameUpdate returns false for them
        // straight away.
        if(!Effect.Participating)
        {
            return;
        }
        
        if(LegacyAnimationClip == null)
        {
            Debug.LogError("Error - missing LegacyAnimationClip?");
            return;
        }

        Clip = ObjectSpawner.GetLocalClone(this.LegacyAnimationClip, base.transform.position, base.transform.rotation);

        Clip.transform.SetParent(base.transform);

        if(Clip == null)
        {
            Debug.LogError("Error - unable to instantiate legacy clip!?");
            return;
        }

        if(UIManager.Instance != null)
        {
            if(UIManager.MainUI != null)
            {
                UIManager.MainUI.ShowAnimateCameralPanel();
            }
        }
        
        Clip.transform.root.name = "LAC " + baseEffect.name;

        // Disable the animation (we don't want it to autoplay)
        ComponentFinder.GetAnimation(Clip).Stop();

        // Get the child
        Child = Clip.transform.Find(ChildName);

        // Get the focus 
        Focus = Clip.transform.Find(FocusName);

        // Get the end time based on the legacy animation if this is blank
        if(EndTime < Mathf.Epsilon) // 0.01f is a bit much
        {
            // A blank EndTime becomes an absolute time on the host's clock. For example, StartTime
            // 1.5 and a 3 second clip give EndTime 4.5. A clip shorter than 0.1 s falls back to
            // the length of a sibling animation effect's clip.
            EndTime = ComponentFinder.GetAnimation(Clip).clip.length;

            if(EndTime < 0.1f)
            {
                AvatarAnimationEffectBaseInternal ai = GetComponent<AvatarAnimationEffectBaseInternal>();

                if(ai != null)
                {
                    EndTime = ai.Clip.length;
                }
            }

            EndTime += StartTime;
        }
    }
    
    public override bool FrameUpdate(float time)
    {
        if(!Effect.Participating)
        {
            return false;
        }

        if(UIManager.Instance != null)
        {
            if(UIManager.MainUI != null)
            {
                // When the camera toggle is off, the player camera and focus are restored every
                // frame, and the effect reports that it is finished.
                if(!UIManager.MainUI.AnimateCameralTgl.isOn)
                {
                    PostFXControllerBaseInternal.SetFocus(WorldManager.GetLocalAvatar().transform);
                    CameraManager.SwitchToCamera(CameraType.PlayerCam, null, Vector3.zero);
                    return false;
                }
            }
        }

        // Reset makes the camera switch and the refocus happen only once, even though FrameUpdate
        // keeps being called after EndTime.
        if(time > EndTime)
        {
            if(!Reset)
            {
                CameraManager.SwitchToCamera(CameraType.PlayerCam, null, Vector3.zero);
                Reset = true;

                PostFXControllerBaseInternal.SetFocus(WorldManager.GetLocalAvatar().transform);
            }
            
            return false;
        }

        // Before StartTime the effect reports true, so the host keeps its object alive while
        // waiting.
        if(time < StartTime)
        {
            return true;
        }

        if(Clip == null)
        {
            Debug.LogWarning("Warning - trying to play animation, but clip is currently null?");
            return true;
        }

        Animation anim = ComponentFinder.GetAnimation(Clip);

        if(anim == null)
        {
            Debug.LogWarning("Warning - trying to play animation, but clip.animation is currently null?");
            return true;
        }

        if(!anim.isPlaying)
        {
            anim.Play();
        }

        if(CameraManager.CurrentCameraType != CameraType.FixedCam)
        {
            CameraManager.SwitchToCamera(CameraType.FixedCam, null, Vector3.zero);
        }

        if(Focus != null)
        {
            PostFXControllerBaseInternal.SetFocus(Focus);
        }

            // A local x scale on the animated child above 2 is read as a field of view. For
            // example, a scale of 40 sets 40 degrees.
            if(Child.localScale.x > 2)
            {
                if(!PlatformChecks.GetPlatformAppId())
                {
                    CameraManager.MainCamera.fieldOfView = Child.localScale.x;
                }
            }

        Transform trans = CameraManager.FixedTransform;

        trans.position = Child.position;
        trans.rotation = Child.rotation;

        // The configured axes are read in the child's space and replace the copied up and forward
        // directions.
        if(TweakAxis)
        {
            trans.up = Child.TransformDirection(UpAxis);
            trans.forward = Child.TransformDirection(ForwardAxis);
        }

        if(TweakPosition)
        {
            // Offset keeps its length but takes its direction from this component's space.
            // ForwardOffset then moves along the camera's forward, after any axis tweak.
            trans.position += transform.TransformDirection(Offset.normalized) * Offset.magnitude;
            trans.position += trans.forward * ForwardOffset;
        }

        if(Focus != null)
        {
            trans.LookAt(Focus);
        }

        // This runs after the focus look-at, so IgnoreRotation wins and aims the camera at the
        // midpoint between both avatars.
        if(IgnoreRotation)
        {
            trans.LookAt(Vector3.Lerp(Effect.AvatarA.position, Effect.AvatarB.position, 0.5f));
        }

        return true;
    }

    private void ClipCameraGUI()
    {
    }
}
