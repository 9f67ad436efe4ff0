/*
 * Registers head presets as the HeadData resource and blends a base head from the female presets
 * with given weights, checking vertices and texture. ResizeHead writes the blended mesh back to
 * the renderer, and gives null when the weights do not match the presets.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class HeadBlendTests
{
	/// <summary>
	/// A 2 by 2 texture filled with one colour.
	/// </summary>
	static Texture2D Solid(Color c)
	{
		var t = new Texture2D(2, 2, TextureFormat.RGB24, false);
		t.SetPixels(new[] { c, c, c, c });
		return t;
	}

	static SkinnedMeshRenderer BaseHead()
	{
		var go = new GameObject("head");
		var r = go.AddComponent<SkinnedMeshRenderer>();
		r.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 } };
		r.material = new Material(Shader.Find("Standard"));
		return r;
	}

	[Fact]
	public void WeightedPresetsBlendVerticesAndTexture()
	{
		PlayMode.Reset();
		var data = ScriptableObject.CreateInstance<HeadData>();
		data.Heads = new[]
		{
			new HeadDescription { Gender = Gender.Female, Texture = Solid(Color.red), Vertices = new[] { Vector3.zero, Vector3.zero, Vector3.zero } },
			new HeadDescription { Gender = Gender.Male, Texture = Solid(Color.green), Vertices = new[] { Vector3.one, Vector3.one, Vector3.one } },
			new HeadDescription { Gender = Gender.Female, Texture = Solid(Color.blue), Vertices = new[] { Vector3.one * 4, Vector3.one * 4, Vector3.one * 4 } },
		};
		Resources.Register("HeadData", data);
		var head = BaseHead();
		// Only the two female presets take weights, so 3 and 1 become 0.75 and 0.25.
		HeadResult result = HeadData.ResizeHead(head, Gender.Female, new[] { 3f, 1f });
		// Vertex 2 blends 0.75 of (0,0,0) with 0.25 of (4,4,4), giving (1,1,1). The colour blends
		// the same way, to 0.75 red and 0.25 blue.
		Assert.Equal(new Vector3(1, 1, 1), result.Mesh.vertices[2]);
		Color px = result.Texture.GetPixel(0, 0);
		Assert.Equal(0.75f, px.r, 2);
		Assert.Equal(0.25f, px.b, 2);
		Assert.Same(result.Mesh, head.sharedMesh);
		// Three weights for two female presets give null.
		Assert.Null(HeadData.ResizeHead(BaseHead(), Gender.Female, new[] { 1f, 1f, 1f }));
		data.Heads[2].Texture = new Texture2D(4, 4, TextureFormat.RGB24, false);   // a preset of another resolution still blends
		Assert.NotNull(HeadData.ResizeHead(BaseHead(), Gender.Female, new[] { 1f, 1f }));
	}
}
