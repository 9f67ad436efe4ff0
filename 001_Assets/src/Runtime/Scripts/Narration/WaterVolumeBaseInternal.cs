/*
 * Plain data holder for a water volume's type plus its width, height and depth.
 */
using ValviVik;

using UnityEngine;
using System;
using SimpleJSON;
using App;

public class WaterVolumeBaseInternal
{
    public WaterVolumeType Type;
    public float Width;
    public float Height;
    public float Depth;
}
