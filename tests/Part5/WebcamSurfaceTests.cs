/*
 * Sends hand-built webcam messages to two surfaces: one of RawImage type with a template, and one
 * left at its default type on a mesh renderer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The receiving side of the webcam broadcast, as the network hands each "webcam" frame to the surface (no camera device here).
[Collection("PlayMode")]
public class WebcamSurfaceTests
{
	/// <summary>
	/// Each frame is a JPEG of a blank texture, and its width is what tells frames apart after
	/// decoding.
	/// </summary>
	static Dictionary<object, object> Frame(int width, int sender) => new Dictionary<object, object> { { 0, new Texture2D(width, 30).EncodeToJPG(25) }, { 1, sender } };

	[Fact]
	public void EachSendersFramesShowInARawImageOfTheirOwnAndOnTheScreenSurface()
	{
		PlayMode.Reset();
		var panel = new GameObject("Panel");
		var template = new GameObject("Feed");
		template.AddComponent<RawImage>();
		template.transform.SetParent(panel.transform);
		template.SetActive(false);
		var wall = new GameObject("Wall").AddComponent<WebcamSurfaceBaseInternal>();
		wall.DisplayType = WebcamSurfaceType.RawImage;
		wall.RawImageTemplate = template;
		var screen = new GameObject("Screen");
		screen.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
		var tv = screen.AddComponent<WebcamSurfaceBaseInternal>();
		PlayMode.Run(2);
		wall.OnRecieveMessage("webcam", Frame(48, 1003));
		wall.OnRecieveMessage("webcam", Frame(64, 1004));
		tv.OnRecieveMessage("webcam", Frame(48, 1003));
		var feeds = panel.GetComponentsInChildren<RawImage>();
		// The wall clones the inactive template once per sender, first 1003, then 1004.
		Assert.Equal(new[] { 48, 64 }, System.Array.ConvertAll(feeds, f => f.texture.width));
		wall.OnRecieveMessage("webcam", Frame(40, 1003));
		// A later frame from 1003 updates that sender's existing image rather than adding a third.
		Assert.Equal(40, feeds[0].texture.width);
		Assert.Equal(48, tv.Texture.width);
		// The mesh surface keeps its own texture and puts it on the renderer's material.
		Assert.Same(tv.Texture, screen.GetComponent<MeshRenderer>().material.mainTexture);
	}
}
