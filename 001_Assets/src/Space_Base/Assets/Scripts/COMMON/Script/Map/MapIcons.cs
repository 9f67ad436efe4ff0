/*
 * Serializable entry that pairs a landmark type with its map icon texture and legend label.
 */
using System;
using UnityEngine;

[Serializable]
public class MapIcons
{
	public LandmarkType Name;

	public Texture2D Icon;

	public string LegendDisplayName;
}
