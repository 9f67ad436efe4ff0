/*
 * Serializable groups that an inspector can fill: callbacks for time-of-day updates, sun-rotation
 * updates and the four day markers, plus one cubemap per phase and a RenderTexture output.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using ValviVik.Teldevik.Utility;

[Serializable]
public class DayNightEvents
{      
    public UnityEvent<float> OnTimeOfDayUpdate;
    public UnityEvent<Vector3> OnSunRotateUpdate;
    public UnityEvent OnDawn;
    public UnityEvent OnMidday;
    public UnityEvent OnDusk;
    public UnityEvent OnMidnight;
}

[Serializable]
public class DayNightCubeMaps
{
	public Cubemap Midnight;
	public Cubemap Dawn;
	public Cubemap Midday;
	public Cubemap Dusk;
	public RenderTexture Output;
}
