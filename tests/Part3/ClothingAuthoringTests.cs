using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Clothing authoring: a clothing item's Prepare records where an attachment sits on its bone.
[Collection("PlayMode")]
public class ClothingAuthoringTests
{
	[Fact]
	public void PrepareRecordsTheAttachmentsBoneAndOffset()
	{
		PlayMode.Reset();
		// The bundle name turns spaces into underscores and drops the brackets and "!", giving
		// "Clothing_Sun_Hat_v2".
		var item = new GameObject("Sun Hat (v2)!").AddComponent<ClothingItemSettingsBaseInternal>();
		item.InternalSettings = new ClothingItemInternalSettings(); // Unity's serializer fills [Serializable] fields
		item.ExtraSettings = new ClothingItemExtendedSettings { LevelOfDetail = new ClothingMultiLOD() };
		var head = new GameObject("Head").transform;
		head.position = new Vector3(0, 1.6f, 0);
		// The item is 1.8 - 1.6 = 0.2 above the head, so the recorded y offset is 0.2.
		item.transform.position = new Vector3(0, 1.8f, 0);
		item.Attachment = true;
		item.AttachToThisBone = head;
		Assert.True(item.Prepare());
		Assert.Equal("Head", item.InternalSettings.DoNotEditBonePath);
		Assert.Equal(0.2f, item.InternalSettings.DoNotEditOffsetPosition.y, 4);
		Assert.True(item.InternalSettings.HasPrepared);
		Assert.Equal("Clothing_Sun_Hat_v2", item.DestinationBundleName);
	}

	static Mesh Mesh(Vector3[] v) => new Mesh { vertices = v, normals = System.Array.ConvertAll(v, _ => Vector3.forward) };

	// "Convert to Skinned" rigs a static mesh to the avatar template: each vertex takes the weights of the nearest body vertex, and the mesh is saved as an asset.
	[Fact]
	public void ConvertToSkinnedRigsEachVertexToTheNearestBodyBone()
	{
		PlayMode.Reset();
		var template = new GameObject("Male template");
		var bones = new[] { new GameObject("Hips").transform, new GameObject("Head").transform };
		var body = new GameObject("Body");
		body.transform.parent = template.transform;
		// The two body vertices at y 1 are weighted to Hips (index 0), and the two at y 1.7 to
		// Head (index 1).
		var bodyMesh = Mesh(new[] { new Vector3(0, 1, 0), new Vector3(0.1f, 1, 0), new Vector3(0, 1.7f, 0), new Vector3(0.1f, 1.7f, 0) });
		bodyMesh.boneWeights = new[] { 0, 0, 1, 1 }.Select(b => new BoneWeight { boneIndex0 = b, weight0 = 1 }).ToArray();
		bodyMesh.bindposes = new[] { Matrix4x4.identity, Matrix4x4.identity };
		var skin = body.AddComponent<SkinnedMeshRenderer>();
		skin.sharedMesh = bodyMesh;
		skin.bones = bones;
		Resources.Register("Prefabs/Avatars/Male", template);

		var shirt = new GameObject("Long Shirt");
		// The shirt vertex at y 1.05 is nearest a Hips vertex and the one at 1.65 nearest a Head
		// vertex. The third, at (0.05, 1.1), is nearest a Hips vertex, which gives {0, 1, 0}.
		shirt.AddComponent<MeshFilter>().sharedMesh = Mesh(new[] { new Vector3(0, 1.05f, 0.05f), new Vector3(0, 1.65f, 0.05f), new Vector3(0.05f, 1.1f, 0) });
		shirt.AddComponent<MeshRenderer>();
		var item = shirt.AddComponent<ClothingItemSettingsBaseInternal>();
		item.Gender = Gender.Male;
		item.ExtraSettings = new ClothingItemExtendedSettings { LevelOfDetail = new ClothingMultiLOD() }; // as Unity's serializer fills it
		item.ConvertToSkinned();

		var rigged = shirt.GetComponent<SkinnedMeshRenderer>();
		// The MeshFilter is replaced by the skinned renderer, not kept beside it.
		Assert.Null(shirt.GetComponent<MeshFilter>());
		Assert.Equal(bones, rigged.bones);
		Assert.Equal(new[] { 0, 1, 0 }, rigged.sharedMesh.boneWeights.Select(w => w.boneIndex0));
		// The bind poses come from the body, one per bone.
		Assert.Equal(2, rigged.sharedMesh.bindposes.Length);
		string saved = AssetDatabase.GetAssetPath(rigged.sharedMesh);
		Assert.EndsWith(".asset", saved);
		// The saved mesh asset is deleted so it does not stay in the project after the test.
		AssetDatabase.DeleteAsset(saved);
	}

	// "Reset for re-skin" turns each skinned part back into a plain mesh with its materials, ready to be rigged again.
	[Fact]
	public void ResetForReSkinTurnsSkinnedPartsIntoPlainMeshes()
	{
		PlayMode.Reset();
		var item = new GameObject("Coat").AddComponent<ClothingItemSettingsBaseInternal>();
		item.InternalSettings = new ClothingItemInternalSettings();
		item.ExtraSettings = new ClothingItemExtendedSettings { LevelOfDetail = new ClothingMultiLOD() };
		var material = new Material(Shader.Find("Standard"));
		foreach (var part in new[] { "Sleeves", "Collar" })
		{
			var go = new GameObject(part);
			go.transform.parent = item.transform;
			var skin = go.AddComponent<SkinnedMeshRenderer>();
			skin.sharedMesh = Mesh(new[] { Vector3.zero, Vector3.up, Vector3.right });
			skin.sharedMaterials = new[] { material };
		}
		item.ResetForReSkin();
		Assert.Empty(item.GetComponentsInChildren<SkinnedMeshRenderer>());
		var filters = item.GetComponentsInChildren<MeshFilter>();
		Assert.Equal(2, filters.Length);
		// Each part keeps all 3 of its vertices and its material when turned back into a plain
		// mesh.
		Assert.All(filters, f => Assert.Equal(3, f.sharedMesh.vertexCount));
		Assert.All(item.GetComponentsInChildren<MeshRenderer>(), r => Assert.Same(material, r.sharedMaterials[0]));
	}

	// A skinned top on the female body template (a quad facing +z, plus one vertex in the middle): the top's triangle lies 2 cm in front.
	static ClothingItemSettingsBaseInternal Top()
	{
		var body = new GameObject("Female template");
		var skin = new GameObject("Body").AddComponent<SkinnedMeshRenderer>();
		skin.transform.parent = body.transform;
		// The fifth vertex, at (0.3, 1.3), is in no triangle. It lies inside the top's triangle,
		// so it is the only one hidden.
		skin.sharedMesh = Mesh(new[] { new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(0, 2, 0), new Vector3(1, 2, 0), new Vector3(0.3f, 1.3f, 0) });
		skin.sharedMesh.triangles = new[] { 0, 2, 1, 1, 2, 3 };
		// Both female templates are the same body, so every detail level bakes against it.
		foreach (var path in new[] { "Female", "FemaleHD" })
			Resources.Register("Prefabs/Avatars/" + path, body);
		var top = new GameObject("Crop Top").AddComponent<ClothingItemSettingsBaseInternal>();
		top.Gender = Gender.Female;
		top.InternalSettings = new ClothingItemInternalSettings();
		var smr = top.gameObject.AddComponent<SkinnedMeshRenderer>();
		smr.bones = new[] { new GameObject("Spine").transform, new GameObject("Chest").transform };
		// The top sits 2 cm in front of the body at z 0.02. The fourth vertex, at (3, 3), is off
		// the body.
		smr.sharedMesh = Mesh(new[] { new Vector3(0.2f, 1.2f, 0.02f), new Vector3(0.9f, 1.2f, 0.02f), new Vector3(0.2f, 1.9f, 0.02f), new Vector3(3, 3, 0.02f) });
		smr.sharedMesh.triangles = new[] { 0, 1, 2 };
		return top;
	}

	// "Soft prepare" (no LODs set yet): the item becomes its own medium and high detail, and each gets the skeleton's bone names and the body vertices it hides.
	[Fact]
	public void SoftPrepareBakesOcclusionAndBonesForEachDetailLevel()
	{
		PlayMode.Reset();
		var top = Top();
		Assert.True(top.SoftPrepare());
		// With no detail levels set, SoftPrepare takes the item itself as the medium level.
		Assert.Same(top.gameObject, top.ExtraSettings.LevelOfDetail.MediumDetail);
		foreach (var lod in new[] { ClothingLOD.Medium, ClothingLOD.High })
		{
			var data = top.InternalSettings.FindOrCreate(lod, top);
			Assert.Equal(new[] { "Spine", "Chest" }, data.BoneTransformIDs);
			// Only the middle body vertex, at (0.3, 1.3), falls inside the top's triangle. The
			// quad's corners lie outside it.
			Assert.Equal(new[] { false, false, false, false, true }, data.OccludedVerticesData);
		}
	}

	// Prepare's binding step: each clothing vertex is bound to the body triangle under it (within 5 cm), or to none.
	[Fact]
	public void PrepareBindsEachClothingVertexToTheBodyTriangleUnderIt()
	{
		PlayMode.Reset();
		var top = Top();
		top.ExtraSettings = new ClothingItemExtendedSettings { LevelOfDetail = new ClothingMultiLOD() };
		Assert.True(top.Prepare());
		var maps = top.InternalSettings.FindOrCreate(ClothingLOD.Medium, top).VertexMaps;
		// Triangle is the triangle's offset in the index array: 0 is the first triangle and 3 the
		// second. Vertex 0 has x + y = 1.4, so it falls in the first. Vertices 1 and 2 have 2.1,
		// so they fall in the second. (3, 3) is beyond 5 cm of the body, so it gets -1.
		Assert.Equal(new[] { 0, 3, 3, -1 }, maps.Select(m => m.Triangle));
		// The closest point is the vertex pushed back onto the body's plane at z 0.
		Assert.Equal(new Vector3(0.2f, 1.2f, 0), maps[0].ClosestPoint);
		// Vector3's == allows a small tolerance, which absorbs rounding in the computed point
		// where an exact Equal would not.
		Assert.True(maps[2].ClosestPoint == new Vector3(0.2f, 1.9f, 0));
	}
}
