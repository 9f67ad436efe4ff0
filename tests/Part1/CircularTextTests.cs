/*
 * For each of two texts and radii, a sign gets a font and its update flag. After two frames, the
 * test checks the sign's mesh and material.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Text wrapped around a cylinder: a region sign sets its text and NeedUpdate, and its Update builds the mesh once.
[Collection("PlayMode")]
public class CircularTextTests
{
	[Fact]
	public void EachSignsLettersAreWoundOntoItsRadius()
	{
		PlayMode.Reset();
		var font = new Font { material = new Material(Shader.Find("Standard")) };
		foreach (var (text, radius) in new[] { ("WELCOME", 3f), ("BAR", 8f) })
		{
			var go = new GameObject(text);
			go.AddComponent<MeshFilter>();
			var r = go.AddComponent<MeshRenderer>();
			var sign = go.AddComponent<CircularTextBaseInternal>();
			sign.Text = text;
			sign.Font = font;
			sign.Radius = radius;
			sign.NeedUpdate = true;
			PlayMode.Run(2);
			var mesh = go.GetComponent<MeshFilter>().sharedMesh;
			Assert.False(sign.NeedUpdate);
			// There is one quad per letter: WELCOME's 7 letters give 28 vertices and 42 triangle
			// indices.
			Assert.Equal(text.Length * 4, mesh.vertexCount);
			Assert.Equal(text.Length * 6, mesh.triangles.Length);
			// Every vertex lies at the radius from the local y axis, measured in x and z.
			Assert.All(mesh.vertices, v => Assert.Equal(radius, new Vector2(v.x, v.z).magnitude, 3));
			Assert.Same(font.material, r.sharedMaterial);
		}
	}
}
