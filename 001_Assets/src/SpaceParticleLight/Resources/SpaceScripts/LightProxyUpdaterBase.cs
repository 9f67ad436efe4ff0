/*
 * Registers a LightProbeProxyVolume with PeriodicEffectManager on enable, optionally updates it
 * once on start, and seeds LastUpdateTime up to one TargetUpdateInterval ahead.
 */
using UnityEngine;

[RequireComponent(typeof(LightProbeProxyVolume))]
public class LightProxyUpdaterBaseInternal : MonoBehaviour
{
	public LightProxyPriority Priority;

	public bool UpdateOnLoad = true;
	public float TargetUpdateInterval = 1.0f;

	internal float LastUpdateTime = 0.0f;
    internal LightProbeProxyVolume Proxy;

	public void OnEnable()
	{
        PeriodicEffectManager.Register(this);
	}

	public void Start()
	{
        Proxy = GetComponent<LightProbeProxyVolume>();

        if (UpdateOnLoad)
        {
            Proxy.Update();
        }

        // The random offset spreads out the timestamps of volumes that start together.
        LastUpdateTime = Time.time + UnityEngine.Random.Range(0.0f, TargetUpdateInterval);
    }
}
