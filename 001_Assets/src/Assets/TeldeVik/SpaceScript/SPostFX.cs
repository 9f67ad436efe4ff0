using App;
using MoonSharp.Interpreter;
using TeldeVik.Scripting.Types;
using UnityEngine;
// ReSharper disable InconsistentNaming

// ReSharper disable once CheckNamespace
namespace TeldeVik.Scripting.Scene
{
    // ReSharper disable once InconsistentNaming
    // ReSharper disable once ClassNeverInstantiated.Global
    // Provides script access to the post effects.
    public class SPostFX
    {
        private readonly SScript script;

        public SPostFX(SScript sScript)
        {
            script = sScript;
        }

        public void SetPostProfile(SResource customProfile)
        {
            if (customProfile.Object is SpacePostProcessingProfile)
            {
                PostFXControllerBaseInternal.SetPostProfile(customProfile.Object as SpacePostProcessingProfile);
            }
            else ScriptingRuntimeBaseInternal.ReportFault("Custom post profile resource is not a SpacePostProcessingProfile");
        }

        public void ClearPostProfile()
        {
            PostFXControllerBaseInternal.RestoreDefaultPostProfile();
        }

        public void SetCrepsecularRays(bool on, float thresR, float thresG, float thresB, float colorR, float colorG, float colorB, float falloff, float blurSize, int blurIterations, float intensity)
        {
            PostFXControllerBaseInternal.ToggleGodrays(on, new Color(thresR, thresG, thresB),
                new Color(colorR, colorG, colorB), falloff, blurSize, blurIterations, intensity);
        }

        public void SetAmbientOcclusion(bool on, float intensity, bool aoOnly)
        {
            PostFXControllerBaseInternal.ToggleAO(on, intensity, aoOnly);
        }

        public void SetMotionBlur(bool on, float shutterAngle)
        {
            PostFXControllerBaseInternal.ToggleMotionBlur(on, shutterAngle);
        }

        public void SetBloom(bool on, float threshold, float intensity)
        {
            PostFXControllerBaseInternal.ToggleBloom(on, threshold, intensity, PostBloomType.LaserFocused);
        }

        public void SetAnamorphicFlares(bool on, float r, float g, float b, float intensity, float threshold, float spread, bool vertical)
        {
            PostFXControllerBaseInternal.ToggleAnamorphic(on, new Color(r,g,b), intensity, threshold, spread, vertical);
        }

        public void SetVignette(bool on, float r, float g, float b, float intensity)
        {
            PostFXControllerBaseInternal.ToggleVignette(on, new Color(r,g,b), intensity);
        }

        public void SetLensDirt(bool on, float threshold, SResource texture, float intensity)
        {
            if (texture.Object is Texture2D)
                PostFXControllerBaseInternal.ToggleLensDirt(on, threshold, texture.Object as Texture2D, intensity);
            else
                ScriptingRuntimeBaseInternal.ReportFault("Lens dirt texture is not a texture");
        }

        public void SetChromaticAberrationPost(bool on, float strength, float cornerBlur)
        {
            PostFXControllerBaseInternal.ToggleChromaticAberrationPost(on, strength, cornerBlur);
        }

        public void SetFocus(SGameObject target)
        {
            if (target == null || target.Target == null)
                PostFXControllerBaseInternal.RestoreFocus();
            else
                PostFXControllerBaseInternal.SupressFocus(target.Target.transform);
        }

        public void SupressFocus()
        {
            PostFXControllerBaseInternal.SupressFocus(null);
        }

        public void RestoreFocus()
        {
            PostFXControllerBaseInternal.RestoreFocus();
        }

        // Sets the colour-correction look up table,
        // or clears it when no table is given.
        public void SetLookUpTable(SResource lut)
        {
            if (lut == null)
            {
                PostFXControllerBaseInternal.ToggleLUT(null, 1, 1);
            }
            else
            {
                if (lut.Object is Texture2D)
                    PostFXControllerBaseInternal.ToggleLUT(lut.Object as Texture2D, 1, 1);
                else
                    ScriptingRuntimeBaseInternal.ReportFault("Cannot set Look Up Table, not a texture");
            }
        }
    }
}
