/*
 * Describes one post-processing effect and switches it through delegates supplied by the caller.
 * The constructor picks which of the desktop, web, mobile and mac flags applies to the running
 * platform. UserSetting keeps the user's choice per effect type in PlayerPrefs. Enable and Disable
 * run the matching delegate, then record the state that IsEnabled reports.
 */
using System;
using UnityEngine;

public enum PostFXType
{
    FakeLinear,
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
    NewScattering
}

public enum PostBloomType
{
    Blurred,
    Regular,
    Focused,
    LaserFocused
}

public class PostFX
{
    public readonly MonoBehaviour ManualBehaviour;
    public readonly PostFXType Type;
    public readonly int Priority;
    public readonly bool EnabledOnThisPlatform;
    public readonly bool HeavyEffect;
    public readonly bool DisableByDefault;
    public bool Active;
    public bool ShouldBeEnabled;

    private readonly Action _enable;
    private readonly Action _disable;
    private bool _enabled;

    public PostFX(MonoBehaviour behaviour, PostFXType type, int priority, bool desktop, bool web, bool mobile, bool mac,
        bool heavy, bool disableByDefault, bool vr, Action enable, Action disable, Action<bool> setUp, Func<bool> isOff)
    {
        ManualBehaviour = behaviour;
        Type = type;
        Priority = priority;
        // Android and iOS use mobile, WebGL uses web, and the macOS player and editor use mac;
        // every other platform falls to desktop.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                EnabledOnThisPlatform = mobile;
                break;
            case RuntimePlatform.WebGLPlayer:
                EnabledOnThisPlatform = web;
                break;
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXEditor:
                EnabledOnThisPlatform = mac;
                break;
            default:
                EnabledOnThisPlatform = desktop;
                break;
        }
        HeavyEffect = heavy;
        DisableByDefault = disableByDefault;
        _enable = enable;
        _disable = disable;
    }

    public bool UserSetting
    {
        // The key is the prefix plus the enum name, e.g. space.graphics.post.Bloom. A stored 1
        // means on, and an unset key reads as 0 when DisableByDefault is set, else 1.
        get { return PlayerPrefs.GetInt("space.graphics.post." + Type, DisableByDefault ? 0 : 1) == 1; }
        set { PlayerPrefs.SetInt("space.graphics.post." + Type, value ? 1 : 0); }
    }

    public bool IsEnabled()
    {
        return _enabled;
    }

    public void Enable()
    {
        // _enabled changes only after the delegate returns, so a throwing delegate leaves the
        // recorded state as it was.
        _enable();
        _enabled = true;
    }

    public void Disable()
    {
        _disable();
        _enabled = false;
    }
}
