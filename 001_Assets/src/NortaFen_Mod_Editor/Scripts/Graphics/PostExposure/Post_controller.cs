/*
 * Drives camera post-processing through a single controller instance that Awake registers in a
 * static field, so the static toggles and profile setters all reach the same
 * PostProcessingBehaviour. Awake wraps each effect in a PostFX entry whose lambdas switch the
 * matching model on a runtime copy of the default profile, then decides per effect type which
 * entry is Active and whether it should start on. Later calls pass their on/off through two gates
 * before touching a model: ShouldBeEnabled (request and platform) and UserSetting. Each frame
 * Update refreshes the custom effects and keeps depth of field focused on the camera focus target.
 */
using App;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.PostProcessing;
using Object = UnityEngine.Object;
using System;
using System.Reflection;
using System.Text;


[AddComponentMenu("")] // Hide this from menu
internal class PostFXControllerBaseInternal : MonoBehaviour
{

    /// <summary>
    /// One PostFX entry per registered effect. Effects are addressed by their index here, so
    /// ReenableEffects, Enable and Disable depend on the order Awake adds them in and on the list
    /// not being reordered afterwards.
    /// </summary>
    readonly List<PostFX> _components = new List<PostFX>(10);

    /// <summary>
    /// Asset used as the starting profile; Awake instantiates a copy rather than using it directly,
    /// so runtime edits do not write into this asset.
    /// </summary>
    public SpacePostProcessingProfile DefaultProfile;
    /// <summary>
    /// The last controller to run Awake. Most static methods dereference it without a null check,
    /// so they need a controller to have awoken first.
    /// </summary>
    private static PostFXControllerBaseInternal _instance;
    private PostProcessingBehaviour PPB;
    private PostProcessingProfile _profile;
    Transform CameraTransform;
    Vector3 CameraPosition;
    /// <summary>
    /// Set when Update switches depth of field off because the focus is closer than one unit. It
    /// keeps Update's depth-of-field branch running while the model is disabled, so the effect can
    /// be switched back on once the focus moves away.
    /// </summary>
    bool dofTemporarilyDisabled;
    /// <summary>
    /// The profile copy made in Awake; RestoreDefaultPostProfile puts it back on the behaviour.
    /// </summary>
    public SpacePostProcessingProfile InternalProfile;
    Transform SunCaster;
    Transform FarAway;

    Texture2D _lut;
    private static Transform _savedFocus;
    /// <summary>
    /// Indices into _components that SupressEffects disabled and ReenableEffects will switch back
    /// on. It is static, so it holds at most one suppression at a time.
    /// </summary>
    private static readonly List<int> EffectsOn = new List<int>();

    private void OnDestroy()
    {
        _profile = null;
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers see and can change the controller's entries;
    /// null when no controller has awoken.
    /// </summary>
    public static List<PostFX> GetPostFXList()
    {
        if (_instance != null)
        {
            return _instance._components;
        }
        return null;
    }

    /// <summary>
    /// Builds one line per entry as "index: type [behaviour class] Active/behaviour enabled", for
    /// example "3: Bloom [PostProcessingBehaviour] True/True", then a total line. It logs the text
    /// and returns it.
    /// </summary>
    public string Report()
    {
        StringBuilder report = new StringBuilder();
        for (int i = 0; i < _components.Count; i++)
        {
            PostFX pfx = _components[i];
            report.AppendLine(string.Format("{0}: {1} [{2}] {3}/{4}", i, pfx.Type, pfx.ManualBehaviour.GetType().Name, pfx.Active, pfx.ManualBehaviour.enabled));
        }
        report.AppendLine("Total: " + _components.Count);
        Debug.Log("PostFXControllerBaseInternal report: " + report);
        return report.ToString();
    }

    /// <summary>
    /// Switches off every enabled effect except antialiasing and records which ones it switched
    /// off. Calls must be paired with ReenableEffects: the list is cleared first, so a second call
    /// before reenabling finds those effects already off and records nothing for them.
    /// </summary>
    public static void SupressEffects()
    {
        if (_instance == null) return;

        EffectsOn.Clear();
        for (int i = 0; i < _instance._components.Count; i++)
        {
            PostFX pfx = _instance._components[i];
            // Antialiasing is left as it is and is never recorded, so ReenableEffects does not
            // touch it.
            if (pfx.Type == PostFXType.AA) continue;
            if (pfx.IsEnabled())
            {
                EffectsOn.Add(i);
                pfx.Disable();
            }
        }
    }

    public void Update()
    {
        if (FarAway != null)
        {
            // Keeps FarAway 100000 units behind SunCaster along its forward axis and facing the
            // same way, for example a caster at the origin facing +Z puts FarAway at (0, 0,
            // -100000).
            FarAway.position = SunCaster.position + SunCaster.forward * -100000;
            FarAway.rotation = SunCaster.rotation;
        }
        // The camera transform is looked up lazily and then cached until it is destroyed.
        if (CameraTransform == null)
            CameraTransform = CameraManager.MainCamera.transform;
        if (CameraTransform != null)
        {
            bool moving = (Vector3Utils.InRange(CameraPosition, CameraTransform.position, 1));
        }
        if (PPB != null)
        {
            // The custom effects exist only on SpacePostProcessingProfile, so a plain profile on
            // the behaviour skips these per-frame updates.
            if (PPB.profile is SpacePostProcessingProfile)
            {
                SpacePostProcessingProfile prof = (SpacePostProcessingProfile)PPB.profile;
                prof.CrepsecularRays.ApplyUpdates();
                prof.Sharpen.ApplyUpdates();
                prof.VolumetricLighting.ApplyUpdates();
            }
            // The temporary-disable flag is part of the test because Update itself may have turned
            // depth of field off; without it, the effect could never be restored by the distance
            // check below.
            if ((PPB.profile != null && PPB.profile.depthOfField.enabled) || dofTemporarilyDisabled)
            {
                // Autofocus runs only for these camera types; with any other camera the focus
                // distance keeps its last value.
                if (CameraManager.CurrentCameraType == CameraType.None
                    || CameraManager.CurrentCameraType == CameraType.AvatarCam
                    || CameraManager.CurrentCameraType == CameraType.FollowCam
                    || CameraManager.CurrentCameraType == CameraType.FocusCam
                    || CameraManager.CurrentCameraType == CameraType.OrbitCam)
                {
                    Transform target = CameraManager.Focus;

                    // Fallback focus distance in world units, used when no focus target is set
                    // (for example after RestoreFocus).
                    float focus = 5f;

                    if (target != null)
                        focus = Mathf.Abs(CameraManager.MainCamera.WorldToScreenPoint(target.position).z);

                    // The settings are a value copy, so the changed copy must be written back for
                    // the new distance to take effect.
                    DepthOfFieldModel.Settings dof = PPB.profile.depthOfField.settings;
                    dof.focusDistance = focus;
                    PPB.profile.depthOfField.settings = dof;

                    // Focus closer than one unit turns depth of field off instead of blurring
                    // almost everything. For example, focus 0.4 disables it and sets the flag; a
                    // later frame with focus 3 re-enables it and clears the flag. This runs
                    // whenever the branch is entered, so it also turns the model back on even if a
                    // toggle had switched it off while the flag was set.
                    if (focus < 1)
                    {
                        PPB.profile.depthOfField.enabled = false;
                        dofTemporarilyDisabled = true;
                    }
                    else
                    {
                        PPB.profile.depthOfField.enabled = true;
                        dofTemporarilyDisabled = false;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Reenables exactly the indices SupressEffects recorded, without checking ShouldBeEnabled or
    /// UserSetting again, then forgets them.
    /// </summary>
    public static void ReenableEffects()
    {
        if (_instance == null) return;
        foreach (int id in EffectsOn)
        {
            _instance._components[id].Enable();
        }
        EffectsOn.Clear();
    }

    /// <summary>
    /// id is the entry's position in _components as built in Awake; an index outside the list
    /// throws.
    /// </summary>
    public void Enable(int id)
    {
        _components[id].Enable();
    }

    public void Disable(int id)
    {
        _components[id].Disable();
    }

    /// <summary>
    /// Puts the Awake copy back on the behaviour. The ShouldBeEnabled flags set by an earlier
    /// SetPostProfile are not recomputed here.
    /// </summary>
    public static void RestoreDefaultPostProfile()
    {
        _instance.PPB.profile = _instance.InternalProfile;
    }

    public void Awake()
    {
        // OpenGL ES 2 devices are switched to forward rendering before any effect is set up.
        if (SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2)
        {
            GetComponent<Camera>().renderingPath = RenderingPath.Forward;
        }
        _instance = this;

        PostProcessingBehaviour ppb = GetComponent<PostProcessingBehaviour>();
        // Instantiate gives this camera its own profile, so changes made through the toggles stay
        // off the DefaultProfile asset.
        SpacePostProcessingProfile profile = Instantiate(DefaultProfile);
        ppb.profile = profile;
        PPB = ppb;
        InternalProfile = (SpacePostProcessingProfile)profile;

        bool gamma = QualitySettings.activeColorSpace == ColorSpace.Gamma;

        GammaFakeLinearBaseInternal flcom = GetComponent<GammaFakeLinearBaseInternal>();
        // Its enable and disable actions do nothing, so this entry's on/off state is only
        // reported, through the behaviour's own Active flag. Its priority of 10 is lower than the
        // 100 used by every other entry.
        _components.Add(new PostFX(flcom, PostFXType.FakeLinear, 10, gamma, gamma, gamma, gamma, false, false, false,
            () => { }, () => { }, (a) => { }, () => !flcom.Active));

        // Each standard effect reads ppb.profile when the lambda runs, so these entries follow
        // whatever profile SetPostProfile later puts on the behaviour.
        _components.Add(new PostFX(ppb, PostFXType.AA, 100, true, true, true, true, false, false, true,
            () => ppb.profile.antialiasing.enabled = true,
            () => ppb.profile.antialiasing.enabled = false,
            (a) => ppb.profile.antialiasing.enabled = true,
            () => !ppb.profile.antialiasing.enabled));

        _components.Add(new PostFX(ppb, PostFXType.AO, 100, true, false, false, true, false, false, false,
            () => ppb.profile.ambientOcclusion.enabled = true,
            () => ppb.profile.ambientOcclusion.enabled = false,
            (a) => ppb.profile.ambientOcclusion.enabled = true,
            () => !ppb.profile.ambientOcclusion.enabled));

        _components.Add(new PostFX(ppb, PostFXType.Bloom, 100, true, true, true, true, false, false, true,
            () => ppb.profile.bloom.enabled = true,
            () => ppb.profile.bloom.enabled = false,
            (a) => { },
            () => !ppb.profile.bloom.enabled));

        _components.Add(new PostFX(ppb, PostFXType.Chromatic, 100, true, false, false, true, false, false, true,
            () => ppb.profile.chromaticAberration.enabled = true,
            () => ppb.profile.chromaticAberration.enabled = false,
            (a) => { },
            () => !ppb.profile.chromaticAberration.enabled));

        _components.Add(new PostFX(ppb, PostFXType.DepthOfField, 100, true, false, false, true, false, false, true,

            () => ppb.profile.depthOfField.enabled = true,
            () => ppb.profile.depthOfField.enabled = false,
            (a) => { ppb.profile.depthOfField.enabled = true; },
            () => !ppb.profile.depthOfField.enabled));

        _components.Add(new PostFX(ppb, PostFXType.Fog, 100, true, true, true, true, false, false, false,
            () => ppb.profile.fog.enabled = true,
            () => ppb.profile.fog.enabled = false,
            (a) => { },
            () => !ppb.profile.fog.enabled));

        _components.Add(new PostFX(ppb, PostFXType.LUT, 100, true, true, true, true, false, false, false,
            () => ppb.profile.userLut.enabled = true,
            () => ppb.profile.userLut.enabled = false,
            (a) => { },
            () => !ppb.profile.userLut.enabled));

        _components.Add(new PostFX(ppb, PostFXType.MotionBlur, 100, true, false, false, true, true, true, true,
            () => ppb.profile.motionBlur.enabled = true,
            () => ppb.profile.motionBlur.enabled = false,
            (a) => { },
            () => !ppb.profile.motionBlur.enabled));

        _components.Add(new PostFX(ppb, PostFXType.SSRR, 100, true, false, false, true, false, true, false,
            () => ppb.profile.screenSpaceReflection.enabled = true,
            () => ppb.profile.screenSpaceReflection.enabled = false,
            (a) => ppb.profile.screenSpaceReflection.enabled = true,
            () => !ppb.profile.screenSpaceReflection.enabled));

        _components.Add(new PostFX(ppb, PostFXType.Vignetting, 100, true, true, true, true, false, false, true,
            () => ppb.profile.vignette.enabled = true,
            () => ppb.profile.vignette.enabled = false,
            (a) => { },
            () => !ppb.profile.vignette.enabled));

        // These lambdas capture the profile copy made here, not ppb.profile, so they keep acting
        // on this copy after SetPostProfile puts a different profile on the behaviour.
        _components.Add(new PostFX(ppb, PostFXType.VolumetricLights, 100, true, true, true, true, true, true, true,
            () => profile.VolumetricLighting.enabled = true,
            () => profile.VolumetricLighting.enabled = false,
            (a) => profile.VolumetricLighting.enabled = true,
            () => !profile.VolumetricLighting.enabled));

        // Atmospheric scattering is registered only when that component sits on the same object.
        var atm = GetComponent<AtmosphericScattering>();
        if (atm != null)
        {
            _components.Add(new PostFX(atm, PostFXType.NewScattering, 100, true, true, true, true, true, true, true,
            () => atm.Active = true,
            () => atm.Active = false,
            (a) => atm.Active = true,
            () => !atm.Active));
        }


        // For each effect type, only the highest-priority entry that is enabled on this platform
        // is marked Active and given a starting ShouldBeEnabled. The toggles below look up Active
        // entries, so a type with no platform-enabled entry is never changed by them. When
        // features are locked, the chosen entry is marked inactive and should not be enabled.
        foreach (PostFXType type in Enum.GetValues(typeof(PostFXType)))
        {
            var matching = _components.Where(x => x.Type == type).OrderByDescending(a => a.Priority).Where(a => a.EnabledOnThisPlatform);
            if (matching.Any())
            {
                var first = matching.First();
                first.Active = !PlatformChecks.IsFeatureLocked();
                first.ShouldBeEnabled = !PlatformChecks.IsFeatureLocked() && !first.DisableByDefault;
            }
        };

        // Applies the starting state: an entry is switched on only if both ShouldBeEnabled and
        // UserSetting are true, otherwise it is switched off. An entry whose behaviour is missing
        // is logged and left untouched.
        foreach (var pfx in _components)
        {
            if (pfx.ManualBehaviour == null)
            {
                Debug.Log("PostFXController Missing " + pfx.Type + " on PostFXController");
                continue;
            }
            if (pfx.ShouldBeEnabled && pfx.UserSetting) pfx.Enable();
            else pfx.Disable();
        }
    }

    /// <summary>
    /// Turns the whole post stack and deferred lighting on or off. When features are locked the
    /// request is forced to off and not saved, so the stored preference keeps its previous value.
    /// </summary>
    public static void SetQualityLighting(bool on)
    {
        if (PlatformChecks.IsFeatureLocked()) on = false;
        else
            PlayerPrefs.SetInt("space.graphics.post.QualityLighting", on ? 1 : 0);

        List<PostFX> pfxs = GetPostFXList();
        for (int i = 0; pfxs != null && i < pfxs.Count; i++)
        {
            var pfx = pfxs[i];
            // Turning off disables every enabled entry. Turning on re-enables only entries that
            // pass both gates, so effects the user or profile switched off stay off.
            if (!on && pfx.IsEnabled()) pfx.Disable();
            else if (on && !pfx.IsEnabled() && pfx.ShouldBeEnabled && pfx.UserSetting) pfx.Enable();
        }
        if (_instance != null)
        {
            if (_instance.PPB != null) _instance.PPB.enabled = on;
        }
        if (CameraManager.MainCamera != null)
        {
            // Quality lighting also decides the rendering path: deferred shading when on, forward
            // when off.
            CameraManager.MainCamera.renderingPath = (on) ? RenderingPath.DeferredShading : RenderingPath.Forward;
        }
    }

    /// <summary>
    /// With no saved preference the default of 1 makes this return true.
    /// </summary>
    public static bool GetQualityLighting()
    {
        if (PlayerPrefs.GetInt("space.graphics.post.QualityLighting", 1) == 1) return true;
        else return false;
    }

    /// <summary>
    /// Like the other toggles, it changes only the Active depth-of-field entry and only when that
    /// entry wraps a PostProcessingBehaviour. The request is stored in ShouldBeEnabled, and the
    /// model is on only if the user setting also allows it; for example on = true with UserSetting
    /// false stores true but leaves the model disabled.
    /// </summary>
    public static void ToggleBlurPost(bool on)
    {
        PostFX pf = _instance._components.Where(x => x.Type == PostFXType.DepthOfField && x.Active).FirstOrDefault();

        if (pf != null && pf.ManualBehaviour is PostProcessingBehaviour)
        {
            PostProcessingBehaviour PPB = pf.ManualBehaviour as PostProcessingBehaviour;
            pf.ShouldBeEnabled = on && pf.EnabledOnThisPlatform;
            PPB.profile.depthOfField.enabled = pf.UserSetting && pf.ShouldBeEnabled;
        }
    }

    public static void ToggleSharpenStrength(float strength)
    {
        Debug.LogError("WARNING: Not implemented - Sharpen");
    }

    /// <summary>
    /// Same gating as ToggleBlurPost. Focal length and aperture are written even when the effect
    /// ends up disabled, so they apply the next time it is enabled. The focus distance itself is
    /// set each frame by Update.
    /// </summary>
    public static void ToggleDoF(bool on, float fStops, float focalLength)
    {
        PostFX pf = _instance._components.Where(x => x.Type == PostFXType.DepthOfField && x.Active).FirstOrDefault();

        if (pf != null && pf.ManualBehaviour is PostProcessingBehaviour)
        {
            PostProcessingBehaviour PPB = pf.ManualBehaviour as PostProcessingBehaviour;
            pf.ShouldBeEnabled = on && pf.EnabledOnThisPlatform;
            PPB.profile.depthOfField.enabled = pf.UserSetting && pf.ShouldBeEnabled;

            DepthOfFieldModel.Settings dof = PPB.profile.depthOfField.settings;
            dof.focalLength = focalLength;
            dof.aperture = fStops;
            PPB.profile.depthOfField.settings = dof;
        }
    }

    public static void ToggleGodrays(bool on, Color threshold, Color colour, float falloff, float blurSize, int blurIterations, float intensity)
    {
        Debug.LogError("WARNING: Not implemented - God rays");
    }

    /// <summary>
    /// The shutter angle is written back into the settings copy whether or not motion blur ends up
    /// enabled.
    /// </summary>
    public static void ToggleMotionBlur(bool on, float shutterAngle)
    {
        PostFX pf = _instance._components.Where(x => x.Type == PostFXType.MotionBlur && x.Active).FirstOrDefault();

        if (pf != null && pf.ManualBehaviour is PostProcessingBehaviour)
        {
            PostProcessingBehaviour PPB = pf.ManualBehaviour as PostProcessingBehaviour;
            pf.ShouldBeEnabled = on && pf.EnabledOnThisPlatform;
            PPB.profile.motionBlur.enabled = pf.UserSetting && pf.ShouldBeEnabled;

            MotionBlurModel.Settings mb = PPB.profile.motionBlur.settings;
            mb.shutterAngle = shutterAngle;
            PPB.profile.motionBlur.settings = mb;
        }
    }

    /// <summary>
    /// aoOnly goes to the model's ambientOnly setting; the intensity is written whether or not the
    /// effect ends up enabled.
    /// </summary>
    public static void ToggleAO(bool on, float intensity, bool aoOnly)
    {
        PostFX pf = _instance._components.Where(x => x.Type == PostFXType.AO && x.Active).FirstOrDefault();

        if (pf != null && pf.ManualBehaviour is PostProcessingBehaviour)
        {
            PostProcessingBehaviour PPB = pf.ManualBehaviour as PostProcessingBehaviour;
            pf.ShouldBeEnabled = on && pf.EnabledOnThisPlatform;
            PPB.profile.ambientOcclusion.enabled = pf.UserSetting && pf.ShouldBeEnabled;

            AmbientOcclusionModel.Settings ss = PPB.profile.ambientOcclusion.settings;
            ss.intensity = intensity;
            ss.ambientOnly = aoOnly;
            PPB.profile.ambientOcclusion.settings = ss;
        }
    }

    /// <summary>
    /// Installs a copy of the given profile, reconciling it with the current entries first. For
    /// each entry, the profile's own flag combined with platform support becomes the new
    /// ShouldBeEnabled, and the copy's flag is then narrowed by UserSetting. For example, bloom on
    /// in the profile, supported, but off in user settings gives ShouldBeEnabled true and the model
    /// off. Entries of other types, such as fake linear and atmospheric scattering, have no case
    /// here and keep their state.
    /// </summary>
    public static void SetPostProfile(SpacePostProcessingProfile profile)
    {
        if (_instance == null)
        {
            Debug.Log("Failed to set post procesing profile.");
            return;
        }

        // The given profile is copied, so the reconciliation below does not write into the
        // caller's asset.
        SpacePostProcessingProfile nextProfile = Instantiate(profile);

        for (int i = 0; i < _instance._components.Count(); ++i)
        {
            PostFX pfx = _instance._components[i];

            switch (pfx.Type)
            {
                case PostFXType.AA:
                    pfx.ShouldBeEnabled = nextProfile.antialiasing.enabled && pfx.EnabledOnThisPlatform;
                    nextProfile.antialiasing.enabled = pfx.ShouldBeEnabled && pfx.UserSetting;
                    break;

                case PostFXType.AO:
                    pfx.ShouldBeEnabled = nextProfile.ambientOcclusion.enabled && pfx.EnabledOnThisPlatform;
                    nextProfile.ambientOcclusion.enabled = pfx.ShouldBeEnabled && pfx.UserSetting;
                    break;

                case PostFXType.Bloom:
                    pfx.ShouldBeEnabled = nextProfile.bloom.enabled && pfx.EnabledOnThisPlatform;
                    nextProfile.bloom.enabled = pfx.ShouldBeEnabled && pfx.UserSetting;
                    break;

                case PostFXType.Chromatic:
                    pfx.ShouldBeEnabled = nextProfile.chromaticAberration.enabled && pfx.EnabledOnThisPlatform;
                    nextProfile.chromaticAberration.enabled = pfx.ShouldBeEnabled && pfx.UserSetting;
                    break;

                case PostFXType.DepthOfField:
                    pfx.ShouldBeEnabled = nextProfile.depthOfField.enabled && pfx.EnabledOnThisPlatform;
                    nextProfile.depthOfField.enabled = pfx.ShouldBeEnabled && pfx.UserSetting;
                    break;

                case PostFXType.Fog:
                    pfx.ShouldBeEnabled = nextProfile.fog.enabled && pfx.EnabledOnThisPlatform;
                    nextProfile.fog.enabled = pfx.ShouldBeEnabled && pfx.UserSetting;
                    break;

                case PostFXType.LUT:
                    pfx.ShouldBeEnabled = nextProfile.userLut.enabled && pfx.EnabledOnThisPlatform;
                    nextProfile.userLut.enabled = pfx.ShouldBeEnabled && pfx.UserSetting;
                    break;

                case PostFXType.MotionBlur:
                    pfx.ShouldBeEnabled = nextProfile.motionBlur.enabled && pfx.EnabledOnThisPlatform;
                    nextProfile.motionBlur.enabled = pfx.ShouldBeEnabled && pfx.UserSetting;
                    break;

                case PostFXType.SSRR:
                    pfx.ShouldBeEnabled = nextProfile.screenSpaceReflection.enabled && pfx.EnabledOnThisPlatform;
                    nextProfile.screenSpaceReflection.enabled = pfx.ShouldBeEnabled && pfx.UserSetting;
                    break;

                case PostFXType.Vignetting:
                    pfx.ShouldBeEnabled = nextProfile.vignette.enabled && pfx.EnabledOnThisPlatform;
                    nextProfile.vignette.enabled = pfx.ShouldBeEnabled && pfx.UserSetting;
                    break;

                case PostFXType.VolumetricLights:
                    pfx.ShouldBeEnabled = nextProfile.VolumetricLighting.enabled && pfx.EnabledOnThisPlatform;
                    nextProfile.VolumetricLighting.enabled = pfx.ShouldBeEnabled && pfx.UserSetting;
                    break;

            }

        } //for

        // Swapping the profile does not call any entry's Enable or Disable; the effect states come
        // only from the flags set in the copy above.
        _instance.PPB.profile = nextProfile;
    }

    /// <summary>
    /// Switches to newProfile at once, then blends its Uber, Sun, Amb and Sky colour blocks from
    /// oldProfile's values over time seconds. The T, R, G and B members of the installed copy are
    /// overwritten on each tween step with a lerp at x running from 0 to 1, so until the first step
    /// the copy still holds newProfile's colours. Both source profiles are read on every step, so
    /// they must stay alive for the whole tween.
    /// </summary>
    public static void SetPostProfile(SpacePostProcessingProfile oldProfile, SpacePostProcessingProfile newProfile, float time)
    {
        var PPB = _instance.GetComponent<PostProcessingBehaviour>();
        // This installs the reconciled copy; the colours are read back from the behaviour below so
        // the tween writes into that copy, not into newProfile.
        SetPostProfile(newProfile);
        SpacePostProcessingProfile profile = (SpacePostProcessingProfile)PPB.profile;

        PostProcessingHolder holder = new PostProcessingHolder();
        holder.PostProcessing = profile;
        // Cancelling every tween on this object first stops an earlier blend from writing into the
        // profile alongside this one.
        LeanTween.cancel(_instance.gameObject); //kill any old animations still running
        LTDescr animation = LeanTween.value(_instance.gameObject, x =>
        {
            ColorUtils.LerpColorBlock(oldProfile.UberT, oldProfile.UberR, oldProfile.UberG, oldProfile.UberB, newProfile.UberT, newProfile.UberR, newProfile.UberG, newProfile.UberB,
                                     ref holder.PostProcessing.UberT, ref holder.PostProcessing.UberR, ref holder.PostProcessing.UberG, ref holder.PostProcessing.UberB, x);

            ColorUtils.LerpColorBlock(oldProfile.SunT, oldProfile.SunR, oldProfile.SunG, oldProfile.SunB, newProfile.SunT, newProfile.SunR, newProfile.SunG, newProfile.SunB,
                                     ref holder.PostProcessing.SunT, ref holder.PostProcessing.SunR, ref holder.PostProcessing.SunG, ref holder.PostProcessing.SunB, x);

            ColorUtils.LerpColorBlock(oldProfile.AmbT, oldProfile.AmbR, oldProfile.AmbG, oldProfile.AmbB, newProfile.AmbT, newProfile.AmbR, newProfile.AmbG, newProfile.AmbB,
                                     ref holder.PostProcessing.AmbT, ref holder.PostProcessing.AmbR, ref holder.PostProcessing.AmbG, ref holder.PostProcessing.AmbB, x);

            ColorUtils.LerpColorBlock(oldProfile.SkyT, oldProfile.SkyR, oldProfile.SkyG, oldProfile.SkyB, newProfile.SkyT, newProfile.SkyR, newProfile.SkyG, newProfile.SkyB,
                                     ref holder.PostProcessing.SkyT, ref holder.PostProcessing.SkyR, ref holder.PostProcessing.SkyG, ref holder.PostProcessing.SkyB, x);
        }, 0, 1, time);
    }

    /// <summary>
    /// Uses the same two-gate pattern as the other toggles. The threshold is converted from linear
    /// to gamma space before storing, and the bloom type picks the radius: Blurred 7, Regular 4,
    /// Focused 2, LaserFocused 4. A type not listed keeps the previous radius.
    /// </summary>
    public static void ToggleBloom(bool on, float threshold, float intensity, PostBloomType type)
    {
        PostFX pf = _instance._components.Where(x => x.Type == PostFXType.Bloom && x.Active).FirstOrDefault();

        if (pf != null && pf.ManualBehaviour is PostProcessingBehaviour)
        {
            PostProcessingBehaviour PPB = pf.ManualBehaviour as PostProcessingBehaviour;
            pf.ShouldBeEnabled = on && pf.EnabledOnThisPlatform;
            PPB.profile.bloom.enabled = pf.UserSetting && pf.ShouldBeEnabled;

            BloomModel.Settings bs = PPB.profile.bloom.settings;
            bs.bloom.threshold = Mathf.LinearToGammaSpace(threshold);
            bs.bloom.intensity = intensity;
            switch (type)
            {
                case PostBloomType.Blurred:
                    bs.bloom.radius = 7;
                    break;
                case PostBloomType.Regular:
                    bs.bloom.radius = 4;
                    break;
                case PostBloomType.Focused:
                    bs.bloom.radius = 2;
                    break;
                case PostBloomType.LaserFocused:
                    bs.bloom.radius = 4;
                    break;
            }
            PPB.profile.bloom.settings = bs;
        }
    }

    public static void ToggleAnamorphic(bool on, Color color, float intensity, float threshold, float spread, bool vertical)
    {
        Debug.LogError("WARNING: Not implemented - Anamorphic lens support");
    }

    /// <summary>
    /// The intensity passed in is tripled before storing, so 0.2 becomes 0.6.
    /// </summary>
    public static void ToggleVignette(bool on, Color color, float intensity)
    {
        PostFX pf = _instance._components.Where(x => x.Type == PostFXType.Vignetting && x.Active).FirstOrDefault();

        if (pf != null && pf.ManualBehaviour is PostProcessingBehaviour)
        {
            PostProcessingBehaviour PPB = pf.ManualBehaviour as PostProcessingBehaviour;
            pf.ShouldBeEnabled = on && pf.EnabledOnThisPlatform;
            PPB.profile.vignette.enabled = pf.UserSetting && pf.ShouldBeEnabled;

            VignetteModel.Settings vs = PPB.profile.vignette.settings;
            vs.intensity = intensity * 3;
            vs.color = color;
            PPB.profile.vignette.settings = vs;
        }
    }

    /// <summary>
    /// Lens dirt is part of the bloom settings, so it looks up the Active bloom entry. It changes
    /// neither ShouldBeEnabled nor bloom's enabled flag. The dirt intensity is the given value when
    /// on is true and bloom should be enabled, otherwise 0; for example on with intensity 0.5 gives
    /// 0.5.
    /// </summary>
    public static void ToggleLensDirt(bool on, float threshold, Texture2D texture, float intensity)
    {
        PostFX pf = _instance._components.Where(x => x.Type == PostFXType.Bloom && x.Active).FirstOrDefault();

        if (pf != null && pf.ManualBehaviour is PostProcessingBehaviour)
        {
            PostProcessingBehaviour PPB = pf.ManualBehaviour as PostProcessingBehaviour;
            BloomModel.Settings bs = PPB.profile.bloom.settings;
            bs.lensDirt.intensity = (on && pf.ShouldBeEnabled) ? 1 : 0;
            bs.lensDirt.intensity *= intensity;
            bs.lensDirt.texture = texture;
            PPB.profile.bloom.settings = bs;
        }

    }

    /// <summary>
    /// strength is divided by 30 before storing, so 15 becomes an aberration intensity of 0.5.
    /// </summary>
    public static void ToggleChromaticAberrationPost(bool on, float strength, float cornerBlur)
    {
        PostFX pf = _instance._components.Where(x => x.Type == PostFXType.Chromatic && x.Active).FirstOrDefault();

        if (pf != null && pf.ManualBehaviour is PostProcessingBehaviour)
        {
            PostProcessingBehaviour PPB = pf.ManualBehaviour as PostProcessingBehaviour;
            pf.ShouldBeEnabled = on && pf.EnabledOnThisPlatform;
            PPB.profile.chromaticAberration.enabled = pf.UserSetting && pf.ShouldBeEnabled;

            ChromaticAberrationModel.Settings vs = PPB.profile.chromaticAberration.settings;
            vs.intensity = strength / 30f;
            PPB.profile.chromaticAberration.settings = vs;
        }
    }

    /// <summary>
    /// The LUT should be enabled only when strength is above zero, a texture is given and the
    /// platform allows it; the user setting then gates the model. blendTime is not read: the new
    /// texture and contribution apply immediately.
    /// </summary>
    public static void ToggleLUT(Texture2D lut, float blendTime = 1f, float strength = 1f)
    {
        PostFX pf = _instance._components.Where(x => x.Type == PostFXType.LUT && x.Active).FirstOrDefault();

        if (pf != null && pf.ManualBehaviour is PostProcessingBehaviour)
        {
            PostProcessingBehaviour PPB = pf.ManualBehaviour as PostProcessingBehaviour;
            pf.ShouldBeEnabled = (strength > 0 && lut != null) ? pf.EnabledOnThisPlatform : false;
            PPB.profile.userLut.enabled = pf.UserSetting && pf.ShouldBeEnabled;

            UserLutModel.Settings lutModel = PPB.profile.userLut.settings;
            lutModel.contribution = strength;
            lutModel.lut = lut;
            PPB.profile.userLut.settings = lutModel;
        }
    }

    /// <summary>
    /// The transform written here is the target Update reads each frame to set the depth-of-field
    /// focus distance.
    /// </summary>
    public static void SetFocus(Transform target)
    {
        CameraManager.Focus = target;
    }

    /// <summary>
    /// With the default argument this clears the focus, which makes Update fall back to a five-unit
    /// focus distance.
    /// </summary>
    public static void SupressFocus(Transform target = null)
    {
        CameraManager.Focus = target;
    }

    public static void RestoreFocus()
    {
        CameraManager.Focus = null;
    }

    /// <summary>
    /// Unlike ToggleLUT, this leaves ShouldBeEnabled unchanged and does not check UserSetting. The
    /// model is enabled from ShouldBeEnabled alone when strength is above zero and a texture is
    /// given, and disabled otherwise.
    /// </summary>
    public static void SetLUT(Texture2D lut, float blendTime = 1f, float strength = 1f)
    {
        PostFX pf = _instance._components.Where(x => x.Type == PostFXType.LUT && x.Active).FirstOrDefault();

        if (pf != null && pf.ManualBehaviour is PostProcessingBehaviour)
        {
            PostProcessingBehaviour PPB = pf.ManualBehaviour as PostProcessingBehaviour;
            PPB.profile.userLut.enabled = (strength > 0 && lut != null) ? pf.ShouldBeEnabled : false;
            UserLutModel.Settings lutModel = PPB.profile.userLut.settings;
            lutModel.contribution = strength;
            lutModel.lut = lut;
            PPB.profile.userLut.settings = lutModel;
        }
    }

    /// <summary>
    /// Turning on enables every entry supported on this platform, antialiasing included, without
    /// checking ShouldBeEnabled, UserSetting or Active. So an effect switched off in the profile or
    /// user settings is switched back on. Turning off disables every entry that is currently
    /// enabled.
    /// </summary>
    public static void TogglePost(bool on)
    {
        if (_instance == null) return;

        foreach (var pfx in _instance._components)
        {
            if (on && pfx.EnabledOnThisPlatform)
                pfx.Enable();
            else
            {
                if (pfx.IsEnabled())
                    pfx.Disable();
            }

        }
    }

    public static void TransitionToPostZone(PostZoneBaseInternal zone)
    {
    }
}
