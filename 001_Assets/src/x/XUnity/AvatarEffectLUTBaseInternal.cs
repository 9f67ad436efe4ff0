using UnityEngine;

[AddComponentMenu("")]
public class AvatarEffectLUTBaseInternal : AvatarEffectBase
{
    /// <summary>
    /// The LUT file to apply
    /// </summary>
    public Texture2D LUTImage;

    /// <summary>
    /// The start time of this LUT effect
    /// </summary>
    public float StartTime;

    /// <summary>
    /// The duration of this LUT effect
    /// </summary>
    public float EndTime;

    /// <summary>
    /// Whether this LUT effect is active or not
    /// </summary>
    internal bool Enabled;

    public override float EffectDuration => EndTime - StartTime;

    public override float EffectStartTime => StartTime;

    public override void Initialise(AvatarEffectBaseInternal baseEffect)
    {
    }

    public override bool FrameUpdate(float time)
    {
       
        if(Enabled)
        {
            if(time > EndTime)
            {
                PostFXControllerBaseInternal.SetLUT(null, 1.0f, 1.0f);
                Enabled = false;
            }
        }

        if(time > EndTime)
        {
            return false;
        }
        
       

        if(time < StartTime)
        {
            return true;
        }
        

        if(!Enabled)
        {
            Enabled = true;
            PostFXControllerBaseInternal.SetLUT(LUTImage, 1.0f, 1.0f);
        }
        return true;
    }
}
