/*
 * Drives an avatar's Animator through a per-instance AnimatorOverrideController (Override), built
 * by cloning the assigned controller in Start or SetSkeleton. ReplaceAnimation, RestoreAnimation,
 * AddOverrideAnimation and PlayAnimation swap clips in its named slots. Movement, crouch, fall,
 * jump and fly state come in through ProcessAvatarUpdate and the Start/End methods, which write
 * parameters whose names are configurable fields. The private Set helpers skip any name the
 * controller lacks. Update zeroes magnitude and angle once no movement update has arrived for
 * TimeToResetAnimations seconds, and IsHided suppresses the parameter writes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using App;

[AddComponentMenu("")]
public class AvatarAnimatorBaseInternal : MonoBehaviour
{
    /// <summary>
    /// When set, Start and SetSkeleton assign this to the Animator before cloning it;
    /// ReplaceController overwrites it.
    /// </summary>
    public RuntimeAnimatorController ControllerTemplate;
    /// <summary>
    /// Makes Start fetch the Animator from this GameObject even when one was already assigned.
    /// </summary>
    public bool InitialiseOnStartup;
    /// <summary>
    /// While true, parameter writes and PlayAnimation are skipped; FlyStart and FlyStop still
    /// change cloth gravity.
    /// </summary>
    public bool IsHided = false;

    public string AnimatorMagnitudeProperty = "InputMagnitude";
    public string AnimatorAngleProperty = "InputAngle";
    public string AnimatorFlyVerticalProperty = "FlyVertical";
    public string AnimatorFloorAngleProperty = "FloorAngle";
    public string AnimatorIsFallingProperty = "IsFalling";
    public string AnimatorIsJumpProperty = "IsJump";
    /// <summary>
    /// ReplaceController copies every name field except this one, so the fly trigger name survives
    /// a controller swap.
    /// </summary>
    public string AnimatorFlyTrigerProperty = "FlyStart";
    public string AnimatorIsFlyingProperty = "IsFlying";
    public string AnimatorIsCrouchProperty = "IsCrouch";

    public Animator Animator { get; set; }

    /// <summary>
    /// Null until Start or SetSkeleton builds it; ReplaceAnimation, RestoreAnimation and
    /// AddOverrideAnimation index it directly, so one of those must have run first.
    /// </summary>
    private AnimatorOverrideController Override { get; set; }

    public bool UsingRootMotion
    {
        get { if (Animator == null) return false; return Animator.applyRootMotion; }
        set { if (Animator != null) Animator.applyRootMotion = value; }
    }

    /// <summary>
    /// The first Start call does full setup; later calls, such as the one from PlayAnimation, only
    /// build Override if it is still missing.
    /// </summary>
    private bool _setup;
    /// <summary>
    /// Example: with the last movement update at 10.0 s, Update zeroes magnitude and angle on every
    /// frame after 11.5 s.
    /// </summary>
    public const float TimeToResetAnimations = 1.50f;
    private float _lastResetTime = 0;
    /// <summary>
    /// Holds the clip a slot had before its first replacement, so RestoreAnimation returns to it
    /// even after several replacements.
    /// </summary>
    private readonly Dictionary<string, AnimationClip> _swappedAnimations = new Dictionary<string, AnimationClip>();

    /// <summary>
    /// Does nothing unless settings.Controller is set. The Animator gets the controller itself, not
    /// a clone, and Override is not rebuilt here; SetSkeleton clones the new ControllerTemplate.
    /// </summary>
    public void ReplaceController(ClothingItemAnimationSettings settings)
    {
        if (settings.Controller != null)
        {
            AnimatorMagnitudeProperty = settings.MagnitudeProperty;
            AnimatorAngleProperty = settings.AngleProperty;
            AnimatorFlyVerticalProperty = settings.FlyVerticalProperty;
            AnimatorFloorAngleProperty= settings.FloorAngleProperty;
            AnimatorIsFallingProperty =  settings.IsFallingProperty;
            AnimatorIsJumpProperty = settings.IsJumpProperty;
            AnimatorIsFlyingProperty = settings.IsFlyingProperty;
            AnimatorIsCrouchProperty = settings.IsCrouchProperty;

            if (Animator != null)
            {
                Animator.runtimeAnimatorController = settings.Controller;
            }

            ControllerTemplate = settings.Controller;
        }
    }



    public void Start()
    {
        if (_setup)
        {
            if (Override == null)
            {

                if (Animator != null)
                {


                    if (Animator.runtimeAnimatorController != null)
                    {

                        // Instantiate makes a copy, so slot edits on Override don't change the
                        // shared controller asset.
                        RuntimeAnimatorController original = Instantiate(Animator.runtimeAnimatorController);
                        Animator.runtimeAnimatorController = null;
                        // A clone that is already an override controller is used as is; otherwise
                        // it is wrapped in a new one.
                        Animator.runtimeAnimatorController = Override = original as AnimatorOverrideController ?? new AnimatorOverrideController { runtimeAnimatorController = original };
                    }
                }
            }


             return;
        }

        _setup = true;

        if (InitialiseOnStartup || Animator == null)
        {

            Animator = GetComponent<Animator>();

        }

        if (Animator == null)
        {
            // _setup is already true here, so later Start calls take the early branch and return
            // without setup while Animator stays null.
            Debug.Log("ANIMATOR IS NULL");
            return;
        }

        // A template replaces whatever controller the Animator already had.
        if (ControllerTemplate != null)
        {

            Animator.runtimeAnimatorController = ControllerTemplate;

        }

        var controller = Animator.runtimeAnimatorController;
        if (controller != null)
        {
            var original = Instantiate(controller);
            if (original is AnimatorOverrideController )
            {
                Animator.runtimeAnimatorController = null;
                Animator.runtimeAnimatorController = Override = (AnimatorOverrideController)original;
            }
            else
            {
                if(original == null)
                {
                    Debug.LogError("Override Controller is null!?");

                    return;
                }
                // A plain controller is wrapped so its clips can be swapped per slot.
                var ctr = new AnimatorOverrideController { name = "Temporary Anim Controller for " + original.name};
                ctr.runtimeAnimatorController = null;
                ctr.runtimeAnimatorController = original;
                Override = ctr;
                Animator.runtimeAnimatorController = Override;
            }
            
        }
      }

    public void Update()
    {

        if (Animator != null)
        {

            if (IsHided == false)
            {

                if (_lastResetTime + (TimeToResetAnimations) < Time.time)
                {

                    // Empty names are skipped; these two writes call the Animator directly,
                    // without the parameter-name check.
                    if (string.IsNullOrEmpty(AnimatorMagnitudeProperty) == false)
                    {

                        Animator.SetFloat(AnimatorMagnitudeProperty, 0);

                    }

                    if (string.IsNullOrEmpty(AnimatorAngleProperty) == false)
                    {

                        Animator.SetFloat(AnimatorAngleProperty, 0);

                    }
                }
            }
        }
    }

    public void RestoreAnimation(string namex)
    {
        // Unknown slot names are ignored. The saved entry is kept, so a later ReplaceAnimation
        // does not save the current clip over the original.
        if (_swappedAnimations.ContainsKey(namex))
        {
            Override[namex] = _swappedAnimations[namex];

            if (Animator != null)
            {
                Animator.runtimeAnimatorController = null;
                Animator.runtimeAnimatorController = Override;
            }
        }
    }

    public void ReplaceAnimation(string namex, AnimationClip clip)
    {
        // Only the first replacement of a slot saves the clip it had.
        if (!_swappedAnimations.ContainsKey(namex))
            _swappedAnimations.Add(namex, Override[namex]);

        Override[namex] = clip;
        if (Animator != null)
        {
            Animator.runtimeAnimatorController = null;
            Animator.runtimeAnimatorController = Override;
        }
    }

    public void SetSkeleton(int skeleton)
    {
        if (Animator == null)
        {
            Debug.LogWarning("WARNING: Skeleton is missing animator!");
            return;
        }

        // The template path always rebuilds Override from a fresh clone and returns.
        if (ControllerTemplate != null)
        {
            Animator.runtimeAnimatorController = ControllerTemplate;
            var orig = Instantiate(ControllerTemplate);
            Animator.runtimeAnimatorController = null;
            Animator.runtimeAnimatorController = Override = orig as AnimatorOverrideController ?? new AnimatorOverrideController { runtimeAnimatorController = orig };

            return;
        }

        // Loads a resource controller only when the Animator has none: skeleton 1 uses
        // "AnimatorMale", any other value uses "AnimatorCore".
        if (Animator.runtimeAnimatorController == null)
        {
            string resourceThing = skeleton == 1 ? "AnimatorMale" : "AnimatorCore";
            RuntimeAnimatorController orig = App.AssetLoader.LoadResourceAsset<RuntimeAnimatorController>(resourceThing);
            
            RuntimeAnimatorController newController = Instantiate(orig);
            Animator.runtimeAnimatorController = null;
            Animator.runtimeAnimatorController = Override = newController as AnimatorOverrideController ?? new AnimatorOverrideController { runtimeAnimatorController = newController };

        }

    }

    /// <summary>
    /// Unlike ReplaceAnimation, this writes the "CustomLayer" slot without reassigning the
    /// controller to the Animator or saving the previous clip.
    /// </summary>
    public void AddOverrideAnimation(AnimationClip clip) {
        
        Override["CustomLayer"] = clip;  // The clip to override

    }


    /// <summary>
    /// Places the clip in the "Custom" slot and fires the "Custom" trigger. Returns the clip length
    /// in seconds, or 0 when hidden, when the clip is null, or when the Animator or Override is
    /// missing.
    /// </summary>
    public float PlayAnimation(AnimationClip clip)
    {
        if (IsHided == false)
        {
            if (clip != null)
            {
                // Start serves as lazy setup here; after the first run it only builds Override if
                // it is missing.
                Start();

                if (Animator != null)
                {
                    if (Override != null)
                    {
                        Override["Custom"] = clip;

                        // Reattaches Override if something else, such as ReplaceController, left a
                        // different controller on the Animator.
                        if (Animator.runtimeAnimatorController != (RuntimeAnimatorController) Override)
                        {

                            Animator.runtimeAnimatorController = Override;
                        }

                        SetTrigger("Custom");

                        // Example: a 2.5 s clip returns 2.5 for the caller to time the action.
                        return clip.length;
                    }
                }

                Debug.Log("Unable to trigger animation, animator not initialised");
            }
        }

        return 0.0f;
    }

    public void ProcessAvatarUpdate(float magnitude, float axisRotation, float groundAngle, float flyAxis, bool isCrouch)
    {
        if (Animator != null)
        {

            if (IsHided == false)
            {

                // Refreshing this time postpones Update's zeroing for another
                // TimeToResetAnimations seconds.
                _lastResetTime = Time.time;

                SetFloat(AnimatorMagnitudeProperty, magnitude);
                // Scaled down by 100, so an axisRotation of 90 is written as 0.9.
                SetFloat(AnimatorAngleProperty, axisRotation * 0.01f);
                SetFloat(AnimatorFloorAngleProperty, groundAngle);
                SetFloat(AnimatorFlyVerticalProperty, flyAxis);
                SetBool(AnimatorIsCrouchProperty, isCrouch);


            }
        }
    }

    public void FashionStart()
    {

        ForceIdle();

    }

    public void FashionEnd()
    {



    }

    public void ForceIdle()
    {

        if (Animator != null)
        {
            if (IsHided == false)
            {

                // Fires "Reset" and zeroes the four float parameters; crouch, fall, jump and fly
                // bools are left unchanged.
                SetTrigger("Reset");
                SetFloat(AnimatorMagnitudeProperty, 0);
                SetFloat(AnimatorAngleProperty, 0);
                SetFloat(AnimatorFloorAngleProperty, 0);
                SetFloat(AnimatorFlyVerticalProperty, 0);
            }
        }
    }

    public void ProcessFashionPose(bool isEnabled)
    {

        // Plays the resource clip through PlayAnimation, so it goes into the "Custom" slot.
        AnimationClip clip = App.AssetLoader.LoadResourceAsset<AnimationClip>("Prefabs/Avatars/A Pose");

        float length = PlayAnimation(clip);

    }

    public void FallStart()
    {

        if (Animator != null)    
        {
            if (IsHided == false)
            {
                SetBool(AnimatorIsFallingProperty, true);
            }
        }
    }

    public void FallEnd()
    {

        if (Animator != null)
        {
            if (IsHided == false)
            {
                SetBool(AnimatorIsFallingProperty, false);
            }
        }
    }

    public void JumpStart()
    {

        if (Animator != null)
        {
            if (IsHided == false)
            {
                SetBool(AnimatorIsJumpProperty, true);
            }
        }
    }

    public void JumpEnd()
    {

        if (Animator != null)
        {
            if (IsHided == false)
            {
                SetBool(AnimatorIsJumpProperty, false);
            }
        }
    }

    public void FlyStart()
    {

        // Falling is cleared before the fly trigger, so the two states are not both set.
        FallEnd();

        if (Animator != null)
        {
            if (IsHided == false)
            {
                SetTrigger(AnimatorFlyTrigerProperty);
                SetBool(AnimatorIsFlyingProperty, true);
            }
        }

        // Also override the clothing cloth components to remove the gravity
        var comps = GetComponentsInChildren<Cloth>();

        // Gravity is turned off on every child Cloth, whatever IsHided or Animator is.
        foreach (var cl in comps)
        {

            cl.useGravity = false;

        }
    }

    public void FlyStop()
    {

        if (Animator != null)
        {
            if (IsHided == false)
            {
                SetBool(AnimatorIsFlyingProperty, false);
            }
        }


        // Gravity is turned back on for every child Cloth, whatever each one had before FlyStart.
        var comps = GetComponentsInChildren<Cloth>();

        foreach (var cl in comps)
        {

            cl.useGravity = true;

        }
    }

    void SetBool(string name, bool value)
    {
        // Scans the parameter list on each call, and names not in the controller are ignored
        // silently. Animator must not be null; each caller checks it first.
        if (Animator.parameters.Any(p => p.name == name))
        {
            Animator.SetBool(name, value);
        }

    }

    void SetTrigger(string name)
    {
        if (Animator.parameters.Any(p => p.name == name))
        {
            Animator.SetTrigger(name);
        }

    }

    void SetFloat(string name, float value)
    {
        if (Animator.parameters.Any(p => p.name == name))
        {
            Animator.SetFloat(name, value);
        }

    }
}
