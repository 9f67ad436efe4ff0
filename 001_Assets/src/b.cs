/*
 * Abstract base that holds a Guid-keyed byte-array store supplied by subclasses, and an enum whose
 * values equal bit widths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace App {
	internal abstract class BlobStoreBase {
		protected IDictionary<Guid, byte[]> Blobs;
		protected BlobStoreBase(IDictionary<Guid, byte[]> blobs) {
			Blobs = blobs;
		}
		internal enum EncodeFlags {
			Bits4 = 4,
			Bits8 = 8,
			Bits16 = 16,
			Bits32 = 32
		}
	}
}
