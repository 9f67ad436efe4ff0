/*
 * Fades a LensFlare by its distance from CameraManager.MainCamera: full stored brightness inside
 * MinDistance, scaled linearly down to zero at MaxDistance, and disabled beyond it.
 */
using UnityEngine;
using UnityEngine.Rendering;

[AddComponentMenu("")]
public class LensFlareDistanceBaseInternal : MonoBehaviour
{
    public float MinDistance = 0.0f;
    public float MaxDistance = 0.0f;

    internal LensFlare Flare = null;
    internal float FlareBrightness;

    public void Update()
    {
        // The flare and its starting brightness are captured once, on the first Update; later
        // frames scale from that stored value rather than from the already-faded one.
        if(Flare == null)
        {
            Flare = GetComponent<LensFlare>();
            FlareBrightness = Flare.brightness;
        }

        if(CameraManager.MainCamera != null)
        {
            float Distance = Vector3Utils.Distance(CameraManager.MainCamera.transform.position, transform.position);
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
                    Flare.brightness = FlareBrightness;
                }
                else
                {
                    // With Min 10 and Max 50, a distance of 30 gives InverseLerp 0.5, so the flare
                    // gets half the stored brightness.
                    Flare.brightness = (1.0f - Mathf.InverseLerp(MinDistance, MaxDistance, Distance)) * FlareBrightness;
                }
            }
        }
    }
}
