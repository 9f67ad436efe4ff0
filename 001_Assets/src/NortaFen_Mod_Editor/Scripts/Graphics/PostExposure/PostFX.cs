using System;
using UnityEngine;

public enum PostFXType
{
    AA,
    AO,
    Bloom,
    Chromatic,
    DepthOfField,
    Fog,
    LUT,
    MotionBlur,
    SSRR,
    Sharpen,
    Vignetting,
    VolumetricLights,
    NewScattering,
    FakeLinear
}

public enum PostBloomType
{
    Blurred,
    Regular,
    Focused,
    LaserFocused
}

// One post effect the controller drives: where it runs, whether it is on, and how to switch it.
public class PostFX
{
    public readonly Behaviour ManualBehaviour;
    public readonly PostFXType Type;
    public readonly int Priority;
    public readonly bool EnabledOnThisPlatform;
    public readonly bool HeavyEffect;
    public readonly bool DisableByDefault;
    public bool Active;
    public bool ShouldBeEnabled;
    public bool UserSetting;

    readonly Action _enable;
    readonly Action _disable;
    readonly Func<bool> _isDisabled;

    public PostFX(Behaviour manualBehaviour, PostFXType type, int priority, bool desktop, bool mobile, bool web, bool userSetting,
        bool heavyEffect, bool disableByDefault, bool userToggle, Action enable, Action disable, Action<object> apply, Func<bool> isDisabled)
    {
        ManualBehaviour = manualBehaviour;
        Type = type;
        Priority = priority;
        EnabledOnThisPlatform = Application.platform == RuntimePlatform.WebGLPlayer ? web : Application.isMobilePlatform ? mobile : desktop;
        UserSetting = userSetting;
        HeavyEffect = heavyEffect;
        DisableByDefault = disableByDefault;
        _enable = enable;
        _disable = disable;
        _isDisabled = isDisabled;
    }

    public bool IsEnabled()
    {
        return !_isDisabled();
    }

    public void Enable()
    {
        _enable();
    }

    public void Disable()
    {
        _disable();
    }
}
