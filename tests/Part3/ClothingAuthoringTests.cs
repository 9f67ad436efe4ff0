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
		var item = new GameObject("Sun Hat (v2)!").AddComponent<ClothingItemSettingsBaseInternal>();
		item.InternalSettings = new ClothingItemInternalSettings(); // Unity's serializer fills [Serializable] fields
		item.ExtraSettings = new ClothingItemExtendedSettings { LevelOfDetail = new ClothingMultiLOD() };
		var head = new GameObject("Head").transform;
		head.position = new Vector3(0, 1.6f, 0);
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
		var bodyMesh = Mesh(new[] { new Vector3(0, 1, 0), new Vector3(0.1f, 1, 0), new Vector3(0, 1.7f, 0), new Vector3(0.1f, 1.7f, 0) });
		bodyMesh.boneWeights = new[] { 0, 0, 1, 1 }.Select(b => new BoneWeight { boneIndex0 = b, weight0 = 1 }).ToArray();
		bodyMesh.bindposes = new[] { Matrix4x4.identity, Matrix4x4.identity };
		var skin = body.AddComponent<SkinnedMeshRenderer>();
		skin.sharedMesh = bodyMesh;
		skin.bones = bones;
		Resources.Register("Prefabs/Avatars/Male", template);

		var shirt = new GameObject("Long Shirt");
		shirt.AddComponent<MeshFilter>().sharedMesh = Mesh(new[] { new Vector3(0, 1.05f, 0.05f), new Vector3(0, 1.65f, 0.05f), new Vector3(0.05f, 1.1f, 0) });
		shirt.AddComponent<MeshRenderer>();
		var item = shirt.AddComponent<ClothingItemSettingsBaseInternal>();
		item.Gender = Gender.Male;
		item.ExtraSettings = new ClothingItemExtendedSettings { LevelOfDetail = new ClothingMultiLOD() }; // as Unity's serializer fills it
		item.ConvertToSkinned();

		var rigged = shirt.GetComponent<SkinnedMeshRenderer>();
		Assert.Null(shirt.GetComponent<MeshFilter>());
		Assert.Equal(bones, rigged.bones);
		Assert.Equal(new[] { 0, 1, 0 }, rigged.sharedMesh.boneWeights.Select(w => w.boneIndex0));
		Assert.Equal(2, rigged.sharedMesh.bindposes.Length);
		string saved = AssetDatabase.GetAssetPath(rigged.sharedMesh);
		Assert.EndsWith(".asset", saved);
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
		Assert.All(filters, f => Assert.Equal(3, f.sharedMesh.vertexCount));
		Assert.All(item.GetComponentsInChildren<MeshRenderer>(), r => Assert.Same(material, r.sharedMaterials[0]));
	}
}
