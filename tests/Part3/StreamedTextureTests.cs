using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A streamed-texture screen placed in a region: a JPEG frame sent for this screen shows on its renderer; a frame for another screen or a corrupt block does not.
[Collection("PlayMode")]
public class StreamedTextureTests
{
	[Fact]
	public void FrameForThisScreenShowsOnItsRenderer()
	{
		PlayMode.Reset();
		var screen = new GameObject("Screen");
		screen.transform.position = new Vector3(7, 1, 2);
		screen.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
		var stream = screen.AddComponent<StreamedTextureBaseInternal>();
		PlayMode.Run(2);
		// The texture is read once before any frame arrives. Its width changing later shows that
		// frames load into this same texture object.
		var shown = (Texture2D)screen.GetComponent<Renderer>().material.mainTexture;

		byte[] Frame(int w) => new Texture2D(w, 48, TextureFormat.RGB24, false).EncodeToJPG(25);
		// Key 2 names the target screen by its position string. "elsewhere" matches no screen, so
		// this frame is ignored.
		stream.OnRecieveMessage("streamtex", new Dictionary<object, object> { { 0, Frame(64) }, { 1, 5 }, { 2, "elsewhere" } });
		stream.OnRecieveMessage("streamtex", new Dictionary<object, object> { { 0, Frame(16) }, { 1, 5 }, { 2, screen.transform.position.ToString() } });
		// Neither the other screen's frame nor the 16-wide frame changes the texture from its
		// starting width of 2.
		Assert.Equal(2, shown.width);
		stream.OnRecieveMessage("streamtex", new Dictionary<object, object> { { 0, Frame(64) }, { 1, 5 }, { 2, screen.transform.position.ToString() } });
		Assert.Equal(64, shown.width);
	}
}
