using System;
using UnityEngine;
using UnityEngine.PostProcessing;

public class SpacePostProcessingProfile : PostProcessingProfile
{
    // Effects of the project's own (not in the v1 stack): switched on/off, pending changes applied each frame.
    [Serializable]
    public class SpaceEffectModel
    {
        public bool enabled;
        public bool Applied { get; private set; }

        public void ApplyUpdates()
        {
            Applied = enabled;
        }
    }

    public SpaceEffectModel CrepsecularRays = new SpaceEffectModel();
    public SpaceEffectModel Sharpen = new SpaceEffectModel();
    public SpaceEffectModel VolumetricLighting = new SpaceEffectModel();

    // Colour grading blocks: tint and the red/green/blue channel mixes of the uber, sun, ambient and sky passes.
    public Color UberT = Color.white, UberR = Color.red, UberG = Color.green, UberB = Color.blue;
    public Color SunT = Color.white, SunR = Color.red, SunG = Color.green, SunB = Color.blue;
    public Color AmbT = Color.white, AmbR = Color.red, AmbG = Color.green, AmbB = Color.blue;
    public Color SkyT = Color.white, SkyR = Color.red, SkyG = Color.green, SkyB = Color.blue;
}
