/*
 * A MeshBlobStore built from a two-vertex mesh writes the positions into the dictionary under
 * PositionGuid. The test checks that all eight channel GUIDs differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;
using Xunit;

public class MeshBlobStoreTests
{
	[Fact]
	public void MeshPositionsAreStoredAsFloatsUnderTheirOwnChannel()
	{
		var mesh = new Mesh { vertices = new[] { new Vector3(1, 2, 3), new Vector3(-4, 5.5f, 6) } };
		var blobs = new Dictionary<Guid, byte[]>();
		var store = new MeshBlobStore(mesh, blobs);
		float[] back = new float[6];
		// 24 bytes are six 4-byte floats, that is, both vertices.
		Buffer.BlockCopy(blobs[store.PositionGuid], 0, back, 0, 24);
		Assert.Equal(new[] { 1f, 2f, 3f, -4f, 5.5f, 6f }, back);
		var channels = new[] { store.PositionGuid, store.NormalGuid, store.TangentGuid, store.UvGuid, store.ColorGuid, store.BoneGuid, store.WeightGuid, store.IndexGuid };
		Assert.Equal(8, channels.Distinct().Count());
	}
}
