/*
 * Stores mesh data as encoded byte blobs keyed by GUID, with one key per vertex channel plus
 * indices. The mesh constructor fills only the position entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace App {
	internal partial class MeshBlobStore : BlobStoreBase {
		public Guid PositionGuid = new Guid("8cb5c37f-4e01-41d2-acd1-5036817328ca");
		public Guid NormalGuid = new Guid("8cb5c37f-4e01-41d2-acd1-5036817328cb");
		public Guid TangentGuid = new Guid("8cb5c37f-4e01-41d2-acd1-5036817328cc");
		public Guid UvGuid = new Guid("8cb5c37f-4e01-41d2-acd1-5036817328cd");
		public Guid ColorGuid = new Guid("8cb5c37f-4e01-41d2-acd1-5036817328ce");
		public Guid BoneGuid = new Guid("8cb5c37f-4e01-41d2-acd1-5036817328cf");
		public Guid WeightGuid = new Guid("8cb5c37f-4e01-41d2-acd1-5036817328d0");
		public Guid IndexGuid = new Guid("8cb5c37f-4e01-41d2-acd1-5036817328d1");
		public MeshBlobStore(IDictionary<Guid, byte[]> blobs) : base(blobs) {
		}

		public MeshBlobStore(Mesh mesh, Dictionary<Guid, byte[]> blobs) : base(blobs) {
			// Each vertex is flattened with ToFloatArray, and the whole sequence is encoded as
			// 32-bit floats into the caller's dictionary, the same one handed to the base.
			blobs[PositionGuid] = EncodeFloats(mesh.vertices.SelectMany(e => e.ToFloatArray()).ToArray(), EncodeFlags.Bits32);
		}
	}
}
