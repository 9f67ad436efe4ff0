/*
 * Checks two things with solid-colour textures and a small floor quad: the painter that copies a
 * skin's texture into a paintable canvas, and the decal builder that paints a brush onto a mesh.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class SurfacePainterTests
{
	/// <summary>
	/// Sets every pixel to one colour; Apply commits the SetPixel changes.
	/// </summary>
	static Texture2D Filled(int size, Color c)
	{
		var t = new Texture2D(size, size);
		for (int y = 0; y < size; y++) for (int x = 0; x < size; x++) t.SetPixel(x, y, c);
		t.Apply();
		return t;
	}

	// A 2x2 m floor quad at the origin, facing up, uv 0..1.
	static Mesh Floor(bool flipped = false)
	{
		var m = new Mesh();
		m.vertices = new[] { new Vector3(-1, 0, -1), new Vector3(-1, 0, 1), new Vector3(1, 0, 1), new Vector3(1, 0, -1) };
		m.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
		// The flipped order reverses the winding of both triangles, so the quad faces the other
		// way.
		m.triangles = flipped ? new[] { 0, 2, 1, 0, 3, 2 } : new[] { 0, 1, 2, 0, 2, 3 };
		return m;
	}

	[Fact]
	public void PainterCopiesTheSkinTextureIntoAPaintableCanvasOnItsFirstFrame()
	{
		PlayMode.Reset();
		var skin = new GameObject("Skin").AddComponent<MeshRenderer>();
		skin.material = new Material(Shader.Find("Standard"));
		skin.material.mainTexture = Filled(16, Color.red);
		var painter = new GameObject("Painter").AddComponent<SurfacePainterTestBaseInternal>();
		painter.Skin = skin;
		PlayMode.Frame();
		Assert.NotNull(painter.Canvas);
		Assert.Equal(16, painter.Canvas.width);
		// The canvas replaces the skin's own texture, so painting on it shows on the renderer.
		Assert.Same(painter.Canvas, skin.material.mainTexture);
	}

	[Fact]
	public void BrushPaintsOnlyTheCoveredFacingSurfaceWithinDepth()
	{
		var canvas = Filled(8, Color.black);
		var decal = App.PaintMeshBuilder.BuildDecalMesh(Filled(2, Color.white), Vector3.zero, Vector3.up, 0.5f, true, 0.1f, 0f, 1f, Floor(), canvas, Vector3.forward, null);
		Assert.Equal(6, decal.vertexCount);
		// A brush at the centre of the quad whitens the middle pixel (4, 4) of the 8x8 canvas and
		// leaves the corner (0, 0) black.
		Assert.Equal(Color.white, canvas.GetPixel(4, 4));
		Assert.Equal(Color.black, canvas.GetPixel(0, 0));

		var untouched = Filled(8, Color.black);
		// A brush 2 m above the floor builds no vertices, and neither does one over the flipped
		// quad; the second canvas stays black.
		Assert.Equal(0, App.PaintMeshBuilder.BuildDecalMesh(Filled(2, Color.white), new Vector3(0, 2, 0), Vector3.up, 0.5f, true, 0.1f, 0f, 1f, Floor(), untouched, Vector3.forward, null).vertexCount);
		Assert.Equal(0, App.PaintMeshBuilder.BuildDecalMesh(Filled(2, Color.white), Vector3.zero, Vector3.up, 0.5f, true, 0.1f, 0f, 1f, Floor(true), untouched, Vector3.forward, null).vertexCount);
		Assert.Equal(Color.black, untouched.GetPixel(4, 4));
	}
}
