/*
 * Fades a Light's intensity by its distance from CameraManager.MainCamera: stored intensity inside
 * MinDistance, linear down to zero at MaxDistance, and switched off beyond it.
 */
using UnityEngine;

[AddComponentMenu("")]
public class LightDistanceBaseInternal : MonoBehaviour
{
    public float MinDistance = 0.0f;
    public float MaxDistance = 0.0f;

    internal Light Flare = null;
    internal float FlareBrightness;

    public void Update()
    {
        // Intensity is read once, on the first Update, and kept as the full value for all later
        // scaling.
        if(Flare == null)
        {
            Flare = GetComponent<Light>();
            FlareBrightness = Flare.intensity;
        }

        if(CameraManager.MainCamera != null)
        {
            float Distance = Vector3Utils.Distance(CameraManager.MainCamera.transform.position, this.transform.position);
            // With both distances left at their default of 0, any positive distance disables the
            // light.
            if(Distance > MaxDistance)
            {
                if(Flare.enabled == true)
                {
                    Flare.enabled = false;
                }
            }
            else
            {
                if (Flare.enabled == false)
                {
                    Flare.enabled = true;
                }

                if(Distance < MinDistance)
                {
                    Flare.intensity = FlareBrightness;
                }
                else
                {
                    Flare.intensity = (1.0f - Mathf.InverseLerp(MinDistance, MaxDistance, Distance)) * FlareBrightness;
                }
            }
        }
    }
}
