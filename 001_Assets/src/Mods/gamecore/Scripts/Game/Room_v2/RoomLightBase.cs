/*
 * Holds network-driven state for a group of Unity lights. SetFromNetwork always records the
 * received values, but pushes colour only when Colourable is set and intensity only when
 * ShowDimmer is set.
 */
using System;
using UnityEngine;

[Serializable]
public class RoomLightBaseInternal
{

    [NetworkGUID]
    [HeaderAttribute("Network ID")]
    public string ID = Guid.NewGuid().ToString("N");
    public string Name = "Unnammed Light";
    public Light[] AffectedLights;

    [HeaderAttribute("Color")]
    public bool Colourable;
    public Color DefaultColor;

    [HeaderAttribute("Intensity")]
    public bool ShowDimmer;
    public float DefaultIntensity;
    public float MinIntensity;
    public float MaxIntensity;

    [HeaderAttribute("Day Night Cycle")]
    public bool SwitchOffDuringDay;

    internal Color CurrentColor;
    internal float CurrentIntensity;

    public void SetFromNetwork(Color color, float intensity)
    {
        CurrentColor = color;
        CurrentIntensity = intensity;

        foreach (Light affectedLight in AffectedLights)
        {
            if (Colourable)
                affectedLight.color = color;

            if (ShowDimmer)
                affectedLight.intensity = Mathf.Lerp(MinIntensity, MaxIntensity, intensity);
        }
    }
}
