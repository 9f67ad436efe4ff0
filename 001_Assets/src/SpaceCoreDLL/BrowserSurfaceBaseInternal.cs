using System;
using UnityEngine;
using ValviVik.Teldevik.Utility;
using UnityEngine.SceneManagement;
using ValviVik.Teldevik;
using Ionic.Zip;
using UnityEngine.Networking;
using Random = UnityEngine.Random;
using UISystem = ValviVik.Teldevik.Utility.UISystem;
using UnityEditor.Search;
using UnityEngine.Video;
 [AddComponentMenu("")] public class BrowserSurfaceBaseInternal : BaseScript
{
	public enum BrowserSurfaceType
	{
		Renderer = 0,
		UIImage = 1,
	}

	[HeaderAttribute("Rendering Options")]
	[Comment("This feature only works in the desktop player.\nDoes not preview in the editor.", size: 40)]
	public BrowserSurfaceType Type;

	[HeaderAttribute("Page Start")]
	public string URL;
	public Color BackgroundColor;
	
	[HeaderAttribute("Networking")]
	public bool Networked;
	public bool OnlyRegionOwner;
	
	[HeaderAttribute("Ownership")]
	public int Owner;

	[HeaderAttribute("Size")]
	public int Width = 1024;
	public int Height = 768;

	[HeaderAttribute("Pixel Scaling")]
	public float Zoom = 1;

	public void SetURL(string url) {
		
	}

	public void SetNetworked(bool on) {
		
	}

	public void Reload() {
		
	}

	public void Back() {
		
	}

	public void Forward() {
		
	}

	public void TakeOwnership()
	{
			
	}

	public void ScrollUp(int pixels)
	{
		
	}

	public void ScrollDown(int pixels)
	{
		
	}
}
