/*
 * Serializable map region record holding names, descriptions, an icon and a background index.
 */
using System;
using UnityEngine;

[Serializable]
public class MapRegion
{
	public string Name;

	public string Description;

	public string LongDescription;

	public Texture2D Icon;

	public int BackgroundID;
}
