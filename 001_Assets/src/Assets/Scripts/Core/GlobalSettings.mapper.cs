/*
 * Keeps user settings in static fields and PlayerPrefs. Most setters persist the given value under
 * a key and push it at once to the audio manager, canvas scaler or local player. Initialise loads
 * stored values back through those setters. For VOIP and input sensitivity, the setters store the
 * raw slider value in PlayerPrefs but keep a converted value in the field, so their getters return
 * the converted figure. Some flags are read from PlayerPrefs on each get instead of being cached.
 */
using UnityEngine;
using UnityEngine.XR;
using App;

public static class GlobalSettings
{
    private static float _masterVolume = 1f;
    private static float _musicVolume = 0.8f;
    private static float _sfxVolume = 0.8f;
    private static float _uiVolume = 0.5f;
    private static float _voipVolume = 0.9f;
    private static float _voipSensitivity = 0.05f;
    private static float _mouseInputSensitivity = 0.5f;
    private static float _keyboardInputSensitivity = 0.5f;


    /// <summary>
    /// -1 marks the factor as not yet computed; the getter fills it on first use.
    /// </summary>
    private static float _uiScalingFactor = -1.0f;

    private static bool _enabledBrowserSurface = true;
    private static bool _enabledVivox = true;
    private static bool _enabledHighlight = true;

    public static float UIScalingFactor
    {
        get
        {
            // Returns 1 without touching the cached value when the platform check passes, OpenVR
            // is on, or left Shift is held.
            if (PlatformChecks.GetPlatformAppId() || EnabledOpenVR)
            {
                return 1.0f;
            }
            else if (Input.GetKey(KeyCode.LeftShift))
            {
                Debug.Log("UIScalingFactor returned default value (1.0f) with left shift key.");
                return 1.0f;
            }

            if (_uiScalingFactor < 0 /* if not set yet */)
            {
                float initScalingFactor = 1.0f;

                if (PlatformChecks.IsTargetPlatformSupported())
                {
                    initScalingFactor = 2.0f;
                }
                else
                {
                    // Integer maths rounds down to tenths: a width of 800 gives 800*10/1000 = 8,
                    // so 0.8, and a width of 3000 gives 2600*10/2000 = 13, so 1.3. Widths from
                    // 1000 to 2400 keep 1.0.
                    if (Screen.width < 1000)
                    {
                        initScalingFactor = ((Screen.width * 10 / 1000) / 10f);
                    }
                    else if (Screen.width > 2400)
                    {
                        initScalingFactor = (((Screen.width - 400) * 10 / 2000) / 10f);
                    }
                }
                // The factor is mapped onto 0..1 over a 0.5..4 range before it becomes the
                // default, so 1.3 gives 0.8/3.5 ≈ 0.229. A stored preference overrides it.
                _uiScalingFactor = PlayerPrefs.GetFloat("space.ui.scale", (initScalingFactor - 0.5f) / (4f-(0.5f)));
            }
            return _uiScalingFactor;
        }
        set
        {
            // Saves the value and applies it to the canvas scaler right away.
            _uiScalingFactor = value;
            PlayerPrefs.SetFloat("space.ui.scale", _uiScalingFactor);
            UIManager.SetCanvasScaler(_uiScalingFactor);
        }
    }

    public static float MusicVolume
    {
        get { return _musicVolume; }
        set
        {
            _musicVolume = value;
            PlayerPrefs.SetFloat("MusicVolume", _musicVolume);
            if (AudioManagerBaseInternal.Instance != null)
                AudioManagerBaseInternal.Instance.SetVolume(AudioVolume.Music, value);
        }
    }

    public static float MasterVolume
    {
        get { return _masterVolume; }
        // Kept only in memory; unlike the other volumes, it is not written to PlayerPrefs or sent
        // to the audio manager.
        set { _masterVolume = value; }
    }

    public static float SFXVolume
    {
        get { return _sfxVolume; }
        set
        {
            _sfxVolume = value;
            PlayerPrefs.SetFloat("SFXVolume", _sfxVolume);

            if (AudioManagerBaseInternal.Instance != null)
            {
                // One SFX value drives both the SFX and Ambient channels.
                AudioManagerBaseInternal.Instance.SetVolume(AudioVolume.SFX, value);
                AudioManagerBaseInternal.Instance.SetVolume(AudioVolume.Ambient, value);
            }
        }
    }

    public static float UIVolume
    {
        get { return _uiVolume; }
        set
        {
            _uiVolume = value;
            PlayerPrefs.SetFloat("UIVolume", _uiVolume);

            if (AudioManagerBaseInternal.Instance != null)
                AudioManagerBaseInternal.Instance.SetVolume(AudioVolume.UI, value);
        }
    }

    public static float VOIPVolume
    {
        get { return _voipVolume; }
        set
        {
            PlayerPrefs.SetFloat("space.voip.volume", value);
            // Mathf.Lerp clamps its input to 0..1, so a slider value of 0.6 becomes 10. The audio
            // manager receives this -50..50 value, not the slider position.
            _voipVolume = Mathf.Lerp(-50f, 50f, value);

            if (AudioManagerBaseInternal.Instance != null)
                AudioManagerBaseInternal.Instance.SetVolume(AudioVolume.VOIP, _voipVolume);
        }
    }

    public static float VOIPSensitivity
    {
        get { return _voipSensitivity; }
        set
        {
            PlayerPrefs.SetFloat("space.voip.sensitivity", value);
            // The mapping is reversed, so higher slider values give a lower threshold: 0.8 gives
            // 0.23 - 0.225*0.8 = 0.05, the field's initial value.
            _voipSensitivity = Mathf.Lerp(0.23f, 0.005f, value);
        }
    }

    public static float KeyboardInputSensitivity
    {
        get { return _keyboardInputSensitivity; }
        set
        {
            PlayerPrefs.SetFloat("space.input.sensitivity.keyboard", value);
            // Doubles the slider value, so 0.5 gives 1.0; zero or negative input becomes 0.001
            // instead of 0.
            _keyboardInputSensitivity = value > 0 ? value * 2f : 0.001f;
        }
    }

    public static float MouseInputSensitivity
    {
        get { return _mouseInputSensitivity; }
        set
        {
            PlayerPrefs.SetFloat("space.input.sensitivity.mouse", value);
            _mouseInputSensitivity = value > 0 ? value * 2f : 0.001f;
        }
    }

    public static bool RunModernSkinShader
    {
        get
        {
            // When nothing is stored, the default follows whether the device supports the skin
            // shader.
            return PlayerPrefs.GetInt("space.avatar.moderskinshader",
                AvatarFeatures.SupportsSkinShader() ? 1 : 0) == 1;
        }
        set { PlayerPrefs.SetInt("space.avatar.moderskinshader", value ? 1 : 0); }
    }

    public static bool SelfClickable
    {
        get { return PlayerPrefs.GetInt("space.avatar.selfclickable", 1) == 1; }
        set
        {
            PlayerPrefs.SetInt("space.avatar.selfclickable", value ? 1 : 0);
            // Also applies immediately to the local player when one exists.
            if (WorldManager.GetLocalPlayer() != null)
            {
                WorldManager.GetLocalPlayer().IsClickable = value;
            }
        }
    }

    public static bool EnabledBrowserSurface
    {
        get { return _enabledBrowserSurface; }
        set
        {
            _enabledBrowserSurface = value;
            PlayerPrefs.SetInt("space.others.enabledbrowsersurface", _enabledBrowserSurface ? 1 : 0);
        }
    }

    public static bool EnabledVivox
    {
        get { return _enabledVivox; }
        set
        {
            _enabledVivox = value;
            PlayerPrefs.SetInt("space.others.enabledvivox", _enabledVivox ? 1 : 0);
        }
    }

    public static bool EnabledHighlight
    {
        get { return _enabledHighlight; }
        set
        {
            _enabledHighlight = value;
            PlayerPrefs.SetInt("space.others.enabledhighlight", _enabledHighlight ? 1 : 0);
        }
    }

    public static bool EnabledOpenVR
    {
        get { return PlayerPrefs.GetInt("space.others.enabledopenvr", 0) == 1; }
        set
        {
            PlayerPrefs.SetInt("space.others.enabledopenvr", value ? 1 : 0);
            // Persisting the flag also switches XR on or off at once.
            XRSettings.enabled = value;
        }
    }

    public static void Initialise()
    {
        // Music, SFX and UI fall back to their current field values. The others fall back to fixed
        // defaults given as slider positions, which their setters convert.
        MusicVolume = PlayerPrefs.GetFloat("MusicVolume", MusicVolume);
        SFXVolume = PlayerPrefs.GetFloat("SFXVolume", SFXVolume);
        UIVolume = PlayerPrefs.GetFloat("UIVolume", UIVolume);
        VOIPVolume = PlayerPrefs.GetFloat("space.voip.volume", 0.6f);
        VOIPSensitivity = PlayerPrefs.GetFloat("space.voip.sensitivity", 0.8f);
        MouseInputSensitivity = PlayerPrefs.GetFloat("space.input.sensitivity.mouse", 0.5f);
        KeyboardInputSensitivity = PlayerPrefs.GetFloat("space.input.sensitivity.keyboard", 0.5f);
        EnabledBrowserSurface = PlayerPrefs.GetInt("space.others.enabledbrowsersurface", 1) == 1;
        EnabledVivox = PlayerPrefs.GetInt("space.others.enabledvivox", 1) == 1;
        EnabledHighlight = PlayerPrefs.GetInt("space.others.enabledhighlight", 1) == 1;

        // Pushes the loaded volumes again; VOIPVolume here is the converted -50..50 value,
        // matching what its setter sends.
        if (AudioManagerBaseInternal.Instance != null)
        {
            AudioManagerBaseInternal.Instance.SetVolume(AudioVolume.Music, MusicVolume);
            AudioManagerBaseInternal.Instance.SetVolume(AudioVolume.SFX, SFXVolume);
            AudioManagerBaseInternal.Instance.SetVolume(AudioVolume.Ambient, SFXVolume);
            AudioManagerBaseInternal.Instance.SetVolume(AudioVolume.VOIP, VOIPVolume);
        }
    }
}
