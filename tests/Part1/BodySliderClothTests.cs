/*
 * Builds a skinned shirt whose high-LOD vertex maps tie each vertex to a body triangle, adds the
 * deformer and applies per-vertex body changes, then checks the renderer's mesh and the mesh first
 * given.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Clothing follows the body sliders: the avatar loader adds the deformer to a skinned item and applies the body mesh's vertex changes.
[Collection("PlayMode")]
public class BodySliderClothTests
{
	[Fact]
	public void EachVertexMovesWithItsBodyTriangleAndOnesWithBadLookupsStay()
	{
		PlayMode.Reset();
		var shirt = new GameObject("Shirt");
		var settings = shirt.AddComponent<ClothingItemSettingsBaseInternal>();
		// Triangle is a start index into the triangle list: 0 reads entries 0 to 2, 3 reads 3 to
		// 5, and 4 would need entries 4 to 6, past the six given.
		settings.InternalSettings = new ClothingItemInternalSettings { ClothingOcclusion = new[] { new ClothingKeyData { LOD = ClothingLOD.High, VertexMaps = new[] {
			new MeshLookupResult { Triangle = 0, Barycentric = new Vector3(1, 0, 0) },
			new MeshLookupResult { Triangle = 3, Barycentric = new Vector3(0, 0.5f, 0.5f) },
			new MeshLookupResult { Triangle = 4, Barycentric = new Vector3(1, 0, 0) } } } } };
		var mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up } };
		var rend = shirt.AddComponent<SkinnedMeshRenderer>();
		rend.sharedMesh = mesh;
		var deform = BodySliderDeformation.AddAndInitialise(rend, ClothingLOD.High);
		// Adding again returns the deformer already on the renderer, not a second one.
		Assert.Same(deform, BodySliderDeformation.AddAndInitialise(rend, ClothingLOD.High));
		var diffs = new[] { new Vector3(0, 0, 1), new Vector3(0, 2, 0), new Vector3(2, 0, 0), Vector3.zero };
		deform.Apply(diffs, new[] { 0, 1, 2, 3, 1, 2 });
		// Vertex 0 takes all of body vertex 0's change, (0,0,1). Vertex 1 takes half of (0,2,0)
		// and half of (2,0,0), so right becomes (2,1,0). Vertex 2's lookup runs past the list, so
		// it stays at up.
		Assert.Equal(new[] { new Vector3(0, 0, 1), new Vector3(2, 1, 0), Vector3.up }, rend.sharedMesh.vertices);
		// The mesh first given keeps its vertices, so the deformed vertices are held in another
		// mesh on the renderer.
		Assert.Equal(new[] { Vector3.zero, Vector3.right, Vector3.up }, mesh.vertices);
	}
}
