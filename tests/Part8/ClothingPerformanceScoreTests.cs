/*
 * Scores a shirt made of a skinned quad with two materials and cloth plus a child button triangle
 * with one material, and an empty object that scores zero.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class ClothingPerformanceScoreTests
{
	[Fact]
	public void CalculateCountsMeshesMaterialsAndAreaIntoScores()
	{
		PlayMode.Reset();
		var shirt = new GameObject("Shirt");
		var skin = shirt.AddComponent<SkinnedMeshRenderer>();
		skin.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, new Vector3(1, 1, 0), Vector3.up }, triangles = new[] { 0, 1, 2, 0, 2, 3 } };
		skin.sharedMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
		shirt.AddComponent<Cloth>();
		var button = new GameObject("Button");
		button.transform.parent = shirt.transform;
		button.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, triangles = new[] { 0, 1, 2 } };
		button.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));

		var score = ClothingPerformanceScore.Calculate(shirt);

		// Counts add up per renderer: 4 skinned and 3 static vertices make 7, two triangles plus
		// one make 3, and all four skinned vertices are cloth; the area is the unit quad's 1 plus
		// the half-unit triangle.
		Assert.Equal((3, 4, 3, 7, 4, 3), (score.Materials, score.SkinnedVertices, score.StaticVertices, score.Vertices, score.ClothVertices, score.Triangles));
		Assert.Equal(1.5f, score.SurfaceArea, 4);
		// The expected scores use integer division, so 27014 / 100 is 270, 3280 / 100 is 32 and
		// 3048 / 100 is 30.
		Assert.Equal((4 + 7 + 3 + 4000 * 3 + 15000) / 100, score.GPUScore);
		Assert.Equal((4 * 16 + 7 + 3 * 3 + 1000 * 3 + 4 * 50) / 100, score.CPUScore);
		Assert.Equal((4 * 8 + 7 + 3 * 3 + 1000 * 3) / 100, score.CPUScoreLegacy);

		var empty = ClothingPerformanceScore.Calculate(new GameObject("Nothing"));
		Assert.Equal((0, 0, 0), (empty.GPUScore, empty.CPUScore, empty.Materials));
	}
}
