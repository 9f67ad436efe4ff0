/*
 * Register creates the persistent host object on its first call and adds each proxy only once.
 * Unity's Update on that host drops destroyed proxies and gathers the due ones. It sorts them
 * highest priority first, refreshes up to the cap and stamps each refreshed proxy with the current
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

public enum LightProxyPriority
{
	Low,
	Normal,
	High
}

// Refreshes registered light probe proxy volumes once their update interval has passed, higher priority first,
// at most MaxUpdatesPerFrame per frame.
public class PeriodicEffectManager : MonoBehaviour
{
	private const int MaxUpdatesPerFrame = 4;
	private static PeriodicEffectManager _instance;
	private static readonly List<LightProxyUpdaterBaseInternal> Proxies = new List<LightProxyUpdaterBaseInternal>();

	public static void Register(LightProxyUpdaterBaseInternal proxy)
	{
		if (_instance == null)
		{
			var go = new GameObject("INTERNAL__Periodic Effects");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<PeriodicEffectManager>();
		}
		if (!Proxies.Contains(proxy))
			Proxies.Add(proxy);
	}

	public void Update()
	{
		// Unity's null check also matches destroyed components.
		Proxies.RemoveAll(p => p == null);
		var due = Proxies.FindAll(p => p.Proxy != null && p.isActiveAndEnabled && Time.time >= p.LastUpdateTime + p.TargetUpdateInterval);
		// Sorts descending by enum value, so High comes first. List.Sort is unstable, so equal
		// priorities have no fixed order.
		due.Sort((a, b) => b.Priority.CompareTo(a.Priority));
		// Proxies left out stay due for the next frame: six due gives four now and two next frame.
		for (int i = 0; i < due.Count && i < MaxUpdatesPerFrame; i++)
		{
			due[i].Proxy.Update();
			due[i].LastUpdateTime = Time.time;
		}
	}
}
